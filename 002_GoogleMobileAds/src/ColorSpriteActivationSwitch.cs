/*
 * Implements activation by tinting the inherited _sprite: activeColor on Activate, inactiveColor
 * on Deactivate.
 */
using UnityEngine;

public class ColorSpriteActivationSwitch : SpriteActivationSwitch {
    public Color32 activeColor;
    public Color32 inactiveColor;

    public override void Activate() {
        _sprite.color = activeColor;
    }

    public override void Deactivate() {
        _sprite.color = inactiveColor;
    }

}
