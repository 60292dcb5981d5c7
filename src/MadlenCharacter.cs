/*
 * Declares no members of its own, so it behaves as its base Character.
 */
using UnityEngine;

public class MadlenCharacter : Character
{
}
