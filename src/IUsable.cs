/*
 * Declares one use method whose optional position defaults to Vector2 (0, 0).
 */
using UnityEngine;

public interface IUsable {
	bool UseItem(Vector2 aPos = default(Vector2));
}
