/*
 * Plain class with no members, so it holds no state and runs nothing.
 */
using UnityEngine;

public class PrefabExtensionMenu {
}
