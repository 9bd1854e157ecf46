/*
 * Plain data object carrying an enemy world position and a player camera, both set by the
 * constructor.
 */
using UnityEngine;

public class EnemyDamageDirection {
    public Vector3 enemyPosition;
    public Camera playerCamera;

    public EnemyDamageDirection(Vector3 enemyPosition, Camera playerCamera) {
        this.enemyPosition = enemyPosition;
        this.playerCamera = playerCamera;
    }
}
