// Stand-in for the tk2d sprite, text and button kit. Nothing is drawn: sprites keep a sprite id
// from one shared name-to-id collection that takes any name asked for (the art is blank), text
// meshes keep their text, and a button press delivers the button's message to its target.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	private static readonly List<string> spriteNames = new List<string> { string.Empty };

	public int spriteId;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = Vector3.one;
	public Vector3 sizeBoxCollider;

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name ?? string.Empty);
		if (id >= 0) return id;
		spriteNames.Add(name);
		return spriteNames.Count - 1;
	}

	public string spriteName
	{
		get { return spriteNames[spriteId]; }
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public string clipName = string.Empty;
	private bool playing;

	public void Play()
	{
		playing = true;
	}

	public void Play(string name)
	{
		clipName = name;
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	public bool isPlaying()
	{
		return playing;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = Vector3.one;

	// Nothing is drawn, so there is no mesh to rebuild.
	public void Commit()
	{
	}
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = string.Empty;
	public string messageNameEx = string.Empty;
	public Camera viewCamera;
	public string buttonDownSprite = string.Empty;
	public string buttonUpSprite = string.Empty;
	public string buttonPressedSprite = string.Empty;
	public float targetScale = 1.1f;

	// Shows the up sprite on the button's own sprite.
	public void Commit()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite != null && buttonUpSprite.Length > 0) sprite.spriteId = sprite.GetSpriteIdByName(buttonUpSprite);
	}

	// A tap: messageName is sent with no argument, messageNameEx with the button's GameObject.
	// A disabled button, or one whose object is inactive, does nothing.
	public bool Press()
	{
		if (!enabled || !gameObject.activeInHierarchy || targetObject == null) return false;
		if (messageName.Length > 0) targetObject.SendMessage(messageName);
		if (messageNameEx.Length > 0) targetObject.SendMessage(messageNameEx, gameObject);
		return true;
	}
}
