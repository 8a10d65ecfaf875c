/*
 * Holds one touch: its category, where it began, and where it is now. Each predicate compares the
 * stored category with one value.
 */
using UnityEngine;

public class BBTouch  {
	
	public enum Type { None, Movement, Action, World, Directing };
	public Vector2 origin, position;
	public Type type;
	
	/// <summary>
	/// The position starts equal to the origin, so it is valid before any movement update.
	/// </summary>
	public BBTouch (Type type, Vector2 origin) {
		this.type = type;
		this.origin = origin;
		this.position = origin;
	}
	
	public bool IsMovementTouch () {
		return type == Type.Movement;
	}
	
	public bool IsActionTouch () {
		return type == Type.Action;
	}
	
	public bool IsWorldTouch () {
		return type == Type.World;
	}
	
	public bool IsDirectingTouch () {
		return type == Type.Directing;
	}
	
}
