// Replacement for the sprite UI toolkit (global namespace), written from the game's calls: sprites,
// buttons and text with their layout, tweens, sprite animations and touches, but no drawing.
// Positions are pixels with y negative downward; the x, y given to addSprite, UIButton.create and
// addTextInstance are positive downward. Frame and glyph sizes come from Resources/sprites.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIToolkit : MonoBehaviour
{
	public static UIToolkit instance;
	internal List<UIObject> objects = new List<UIObject> ();
	UIButton touched;

	void Awake ()
	{
		instance = this;
	}

	public UISprite addSprite (string name, int x, int y, int depth)
	{
		return add (new UISprite (name, new Vector3 (x, -y, depth)));
	}

	internal T add<T> (T shown) where T : UIObject
	{
		shown.toolkit = this;
		objects.Add (shown);
		return shown;
	}

	/// <summary>
	/// Orders the toolkit's objects back to front by depth (lower is in front).
	/// </summary>
	public void ZSort ()
	{
		objects = objects.OrderByDescending (o => o.position.z).ToList ();
	}

	// Plays the tweens and animations by one frame, then turns the mouse into touches: the press
	// goes to the front-most touchable button under it, the release to that same button.
	void Update ()
	{
		foreach (UISprite sprite in objects.OfType<UISprite> ().ToList ())
			sprite.step ();

		if (Player.press is Vector2 down) {
			touched = objects.OfType<UIButton> ().Reverse ()
				.Where (b => b.touchable && b.area (b.normalTouchOffsets).Contains (down))
				.OrderBy (b => b.position.z).FirstOrDefault ();
			if (touched != null) {
				touched.setSpriteImage (touched.highlightedImage);
				touched.onTouchDown?.Invoke (touched);
			}
		}
		if (Player.release is Vector2 up && touched != null) {
			UIButton button = touched;
			touched = null;
			button.setSpriteImage (button.normalImage);
			if (button.touchable && button.area (button.highlightedTouchOffsets).Contains (up))
				button.onTouchUpInside?.Invoke (button);
		}
	}
}

/// <summary>
/// What sprites and text share: a position that children follow when it changes.
/// </summary>
public abstract class UIObject
{
	internal UIToolkit toolkit;
	readonly List<UIObject> children = new List<UIObject> ();
	UIObject parent;
	Vector3 place;

	public abstract float width { get; }
	public abstract float height { get; }

	public Vector3 position {
		get => place;
		set {
			Vector3 moved = new Vector3 (value.x - place.x, value.y - place.y, 0);
			place = value;
			foreach (UIObject child in children)
				child.position += moved;
		}
	}

	/// <summary>
	/// The child keeps its offset to the parent and moves with it; null leaves it where it is.
	/// </summary>
	public UIObject parentUIObject {
		get => parent;
		set {
			parent?.children.Remove (this);
			parent = value;
			value?.children.Add (this);
		}
	}
}

public class UISprite : UIObject
{
	internal string image;
	internal float alpha = 1;
	internal Color color = Color.white;
	Vector2 frame;
	readonly List<UIAnimation> tweens = new List<UIAnimation> ();
	readonly List<UISpriteAnimation> animations = new List<UISpriteAnimation> ();
	public Vector3 scale = new Vector3 (1, 1, 1);
	public bool hidden;

	internal UISprite (string image, Vector3 position)
	{
		setSpriteImage (image);
		this.position = position;
	}

	public override float width => frame.x * scale.x;
	public override float height => frame.y * scale.y;

	/// <summary>
	/// The depth: the same value as position.z.
	/// </summary>
	public int zIndex {
		get => (int)position.z;
		set => position = new Vector3 (position.x, position.y, value);
	}

	public void setSpriteImage (string name)
	{
		image = name;
		frame = SpriteSheet.size (name);
	}

	public UISpriteAnimation addSpriteAnimation (string name, float frameTime, string[] frames)
	{
		UISpriteAnimation animation = new UISpriteAnimation (this, name, frameTime, frames);
		animations.Add (animation);
		return animation;
	}

	/// <summary>
	/// Plays the animation that many times through; with no count, until it is stopped.
	/// </summary>
	public void playSpriteAnimation (string name, int loops = 0)
	{
		animations.First (a => a.name == name).play (loops);
	}

	public UIAnimation positionTo (float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = position;
		return tween (duration, ease, t => position = t >= 1 ? target : from + (target - from) * t);
	}

	public UIAnimation scaleTo (float duration, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = scale;
		return tween (duration, ease, t => scale = t >= 1 ? target : from + (target - from) * t);
	}

	public UIAnimation alphaTo (float duration, float target, Func<float, float> ease)
	{
		float from = alpha;
		return tween (duration, ease, t => alpha = t >= 1 ? target : from + (target - from) * t);
	}

	/// <summary>
	/// Tints toward the colour's red, green and blue; the alpha is alphaTo's.
	/// </summary>
	public UIAnimation colorTo (float duration, Color target, Func<float, float> ease)
	{
		Color from = color;
		return tween (duration, ease, t => color = t >= 1 ? target : new Color (from.r + (target.r - from.r) * t,
			from.g + (target.g - from.g) * t, from.b + (target.b - from.b) * t, 1));
	}

	// Tweens of one property run side by side, each to its own end; applied in the order they
	// started, the later-started one sets the value while they overlap.
	UIAnimation tween (float duration, Func<float, float> ease, Action<float> apply)
	{
		UIAnimation animation = new UIAnimation (duration, ease, apply);
		tweens.Add (animation);
		return animation;
	}

	public void destroy ()
	{
		toolkit.objects.Remove (this);
		parentUIObject = null;
	}

	internal void step ()
	{
		foreach (UIAnimation running in tweens.ToList ())
			if (!running.step ())
				tweens.Remove (running);
		foreach (UISpriteAnimation animation in animations)
			animation.step ();
	}
}

public class UIButton : UISprite
{
	internal readonly string normalImage, highlightedImage;
	public Action<UIButton> onTouchUpInside, onTouchDown;
	public bool disabled;
	public UIEdgeOffsets highlightedTouchOffsets, normalTouchOffsets;

	UIButton (string normal, string highlighted, Vector3 position) : base (normal, position)
	{
		normalImage = normal;
		highlightedImage = highlighted;
	}

	public static UIButton create (UIToolkit toolkit, string normal, string highlighted, int x, int y, int depth)
	{
		return toolkit.add (new UIButton (normal, highlighted, new Vector3 (x, -y, depth)));
	}

	/// <summary>
	/// The button's frame in screen pixels, y down.
	/// </summary>
	public Rect touchFrame => area (new UIEdgeOffsets (0));

	internal bool touchable => !disabled && !hidden;

	internal Rect area (UIEdgeOffsets grow)
	{
		return new Rect (position.x - grow.left, -position.y - grow.top, width + grow.left + grow.right, height + grow.top + grow.bottom);
	}
}

/// <summary>
/// A running tween: one property of one sprite moving to its target over the duration, shaped by
/// the easing function, and ending exactly on the target.
/// </summary>
public class UIAnimation
{
	readonly float duration;
	readonly Func<float, float> ease;
	readonly Action<float> apply;
	float elapsed;

	internal UIAnimation (float duration, Func<float, float> ease, Action<float> apply)
	{
		this.duration = duration;
		this.ease = ease;
		this.apply = apply;
	}

	// One frame on; false once the property stands on its target.
	internal bool step ()
	{
		elapsed += Time.deltaTime;
		bool done = elapsed >= duration - 0.0001f;
		apply (done ? 1 : ease (elapsed / duration));
		return !done;
	}
}

/// <summary>
/// Frames that change every frameTime seconds on their sprite, for a number of loops or until
/// stopped; a finished animation leaves its last frame showing.
/// </summary>
public class UISpriteAnimation
{
	readonly UISprite sprite;
	internal readonly string name;
	readonly float frameTime;
	readonly string[] frames;
	bool playing;
	int loopsLeft, index;
	float timer;

	internal UISpriteAnimation (UISprite sprite, string name, float frameTime, string[] frames)
	{
		this.sprite = sprite;
		this.name = name;
		this.frameTime = frameTime;
		this.frames = frames;
	}

	internal void play (int loops)
	{
		playing = true;
		loopsLeft = loops;
		index = 0;
		timer = 0;
		sprite.setSpriteImage (frames [0]);
	}

	public void stop ()
	{
		playing = false;
	}

	internal void step ()
	{
		if (!playing)
			return;
		for (timer += Time.deltaTime; timer >= frameTime; timer -= frameTime) {
			if (++index == frames.Length) {
				// A count of zero never runs out.
				if (--loopsLeft == 0) {
					playing = false;
					return;
				}
				index = 0;
			}
			sprite.setSpriteImage (frames [index]);
		}
	}
}

public struct UIEdgeOffsets
{
	public int top, left, bottom, right;

	public UIEdgeOffsets (int offset)
	{
		top = left = bottom = right = offset;
	}
}

/// <summary>
/// A font: glyphs of one size, read from sprites.txt under the font's name.
/// </summary>
public class UIText
{
	readonly UIToolkit toolkit;
	readonly Vector2 glyph;

	public UIText (UIToolkit toolkit, string fontName, string textureFile)
	{
		this.toolkit = toolkit;
		glyph = SpriteSheet.size (fontName);
	}

	public Vector2 sizeForText (string text)
	{
		return new Vector2 (glyph.x * text.Length, glyph.y);
	}

	public UITextInstance addTextInstance (string text, float x, float y, float scale, int depth)
	{
		return toolkit.add (new UITextInstance (this, text, scale) { position = new Vector3 (x, -y, depth) });
	}
}

public class UITextInstance : UIObject
{
	readonly UIText font;
	readonly float scale;
	public string text;

	internal UITextInstance (UIText font, string text, float scale)
	{
		this.font = font;
		this.text = text;
		this.scale = scale;
	}

	public override float width => font.sizeForText (text).x * scale;
	public override float height => font.sizeForText (text).y * scale;
}

public enum UIxAnchor { LEFT, RIGHT }

public enum UIyAnchor { TOP, BOTTOM }

/// <summary>
/// The screen's edges in the toolkit's positions.
/// </summary>
public static class UIRelative
{
	public static float xPercentFrom (UIxAnchor anchor)
	{
		return anchor == UIxAnchor.LEFT ? 0 : Screen.width;
	}

	public static float yPercentFrom (UIyAnchor anchor)
	{
		return anchor == UIyAnchor.TOP ? 0 : -Screen.height;
	}
}

public static class InputExtensions
{
	/// <summary>
	/// True in the frame the mouse is released inside the area (screen pixels, y down).
	/// </summary>
	public static bool GetMouseButtonUpInArea (int button, Rect area)
	{
		return Player.release is Vector2 up && area.Contains (up);
	}
}

/// <summary>
/// Easing functions over 0 to 1.
/// </summary>
public static class Easing
{
	public static class Quartic
	{
		public static float easeIn (float t) => t * t * t * t;
		public static float easeOut (float t) => 1 - easeIn (1 - t);
		public static float easeInOut (float t) => t < 0.5f ? 8 * easeIn (t) : 1 - 8 * easeIn (1 - t);
	}

	public static class Circular
	{
		public static float easeIn (float t) => 1 - (float)Math.Sqrt (1 - t * t);
		public static float easeOut (float t) => 1 - easeIn (1 - t);
		public static float easeInOut (float t) => t < 0.5f ? easeIn (2 * t) / 2 : 0.5f + easeOut (2 * t - 1) / 2;
	}

	public static class Bounce
	{
		public static float easeOut (float t)
		{
			if (t < 1 / 2.75f)
				return 7.5625f * t * t;
			if (t < 2 / 2.75f)
				return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f)
				return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		}

		public static float easeIn (float t) => 1 - easeOut (1 - t);
		public static float easeInOut (float t) => t < 0.5f ? easeIn (2 * t) / 2 : 0.5f + easeOut (2 * t - 1) / 2;
	}
}

/// <summary>
/// Frame sizes of the placeholder art, "name width height" a line in Resources/sprites.txt.
/// </summary>
static class SpriteSheet
{
	static Dictionary<string, Vector2> sizes;

	public static Vector2 size (string name)
	{
		sizes = sizes ?? File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", "sprites.txt"))
			.Select (line => line.Split (' ', StringSplitOptions.RemoveEmptyEntries)).Where (parts => parts.Length == 3)
			.ToDictionary (parts => parts [0], parts => new Vector2 (float.Parse (parts [1]), float.Parse (parts [2])));
		return sizes [name];
	}
}
