// Stand-in for 2D Toolkit (tk2d): the UI layout, scrollable area, text mesh, sprite and button
// members that the game uses. Nothing is drawn; the host reads the fields.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUILayout : MonoBehaviour {
	public Vector3 bMin, bMax;
	public Vector3 GetMinBounds() { return bMin; }
	public Vector3 GetMaxBounds() { return bMax; }
}

/// <summary>Value 0 shows the start of the content, 1 its end. The content is moved up by
/// Value * (ContentLength - VisibleAreaLength).</summary>
public class tk2dUIScrollableArea : MonoBehaviour {
	public GameObject contentContainer;
	public float VisibleAreaLength;
	public event Action<tk2dUIScrollableArea> OnScroll;
	float _value, _contentLength;

	public float ContentLength {
		get { return _contentLength; }
		set {
			_contentLength = value;
			MoveContent();
		}
	}

	public float Value {
		get { return _value; }
		set {
			value = Mathf.Clamp01(value);
			if (value == _value) return;
			_value = value;
			MoveContent();
			if (OnScroll != null) OnScroll(this);
		}
	}

	void MoveContent() {
		contentContainer.transform.localPosition = new Vector3(0, Math.Max(0, _value * (_contentLength - VisibleAreaLength)), 0);
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text;
}

public class tk2dSpriteDefinition {
	public string name;
	public Vector3 size;
}

public class tk2dSpriteCollectionData : UnityEngine.Object {
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();
}

public class tk2dSprite : MonoBehaviour {
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Vector3 scale = Vector3.one;

	public void SetSprite(tk2dSpriteCollectionData collection, int newSpriteId) {
		Collection = collection;
		spriteId = newSpriteId;
	}

	public tk2dSpriteDefinition CurrentSprite { get { return Collection.spriteDefinitions[spriteId]; } }
}

public class tk2dUIItem : MonoBehaviour {
	public event Action OnClick;

	/// <summary>A tap on the item, made by the host.</summary>
	public void SimulateClick() {
		if (OnClick != null) OnClick();
	}
}
