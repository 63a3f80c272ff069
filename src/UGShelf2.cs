/*
 * Adds nothing to BaseUGShelf, giving a second component type with the same behaviour.
 */
using UnityEngine;

public class UGShelf2 : BaseUGShelf
{
}
