/*
 * Declares an internal class TempScriptBin that has no members.
 */
using UnityEngine;

internal class TempScriptBin
{

}
