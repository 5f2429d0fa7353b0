/*
 * Rect helpers: Push grows a rect by offset while keeping its center, so (10, 10, 20, 20) pushed
 * by 4 becomes (8, 8, 24, 24), and Move shifts it.
 */
using UnityEngine;

public static class RectExtension
{
	public static Rect Push( this Rect original, float offset )
	{
		return new Rect(original.x-offset*0.5f, original.y-offset*0.5f, original.width+offset, original.height+offset);
	}

	public static Rect Move( this Rect original, Vector2 position )
	{
		return new Rect(original.x+position.x, original.y+position.y, original.width, original.height);
	}
}
