// Stand-in for the Orthello 2D sprite framework (not Orthello itself). A blank object gets an
// OTAnimatingSprite on its first lookup, with its own 40x40 layout cell of the 480x800 design
// screen in lookup order since the last LoadLevel: cell n is column n % 12, row n / 12, rect
// (column*40, -(row+1)*40, 40, 40), top-left origin with y up.
using UnityEngine;

public static class OT
{
	public static OTSprite Sprite(string name)
	{
		return Of(GameObject.Find(name)) as OTSprite;
	}

	/// <summary>Finds only objects the scene holds, so the sprite helpers skip names it lacks.</summary>
	public static OTObject ObjectByName(string name)
	{
		return Of(GameObject.Find(name, false));
	}

	static OTObject Of(GameObject go)
	{
		if (go == null) return null;
		OTObject sprite = (OTObject)go.components.Find(c => c is OTObject);
		if (sprite == null)
		{
			sprite = go.AddComponent<OTAnimatingSprite>();
			sprite.cell = Engine.spriteCount++;
		}
		return sprite;
	}
}

public class OTObject : Component
{
	internal int cell;
	public float alpha = 1;
	public Color tintColor = new Color(1, 1, 1, 1);
	public int frameIndex;
	public Texture _image;

	public Rect rect { get { return new Rect(cell % 12 * 40, -(cell / 12 + 1) * 40, 40, 40); } }

	public Vector2 position
	{
		get { return new Vector2(transform.position.x, transform.position.y); }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}
}

public class OTSprite : OTObject { }

public class OTAnimatingSprite : OTSprite { }

public class OTFilledSprite : OTSprite
{
	public Vector2 scrollSpeed;
}
