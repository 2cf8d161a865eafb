/*
 * Item is a WorldObject subclass that adds no members of its own.
 */
using UnityEngine;

public class Item : WorldObject {
}
