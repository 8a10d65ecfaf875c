using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flat entity drawn from one sprite, with a physics body: bullets and the like. The sprite keeps
/// the scale it is drawn at, the tweener the config it moves the sprite by.
/// </summary>
public class EntitySprite : Entity {
	public class Sprite {
		public Vector2 scale = Vector2.one;
	}

	public class Tweener {
		public EntityConfig config;
	}

	public Sprite sprite = new Sprite();
	public Tweener tweener = new Tweener();

	protected Rigidbody2D _rigidbody2D;
	protected Renderer _renderer;

	protected override void Awake() {
		base.Awake();
		_renderer = _gameObject.AddComponent<MeshRenderer>();
		_rigidbody2D = _gameObject.AddComponent<Rigidbody2D>();
	}

	public override void Begin(Dictionary<string, object> initialDetails) {
		base.Begin(initialDetails);
		_renderer.enabled = true;
	}

	public override bool IsVisible() {
		return _renderer.enabled && base.IsVisible();
	}
}
