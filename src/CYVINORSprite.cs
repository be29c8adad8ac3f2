/*
 * Edits sprites by object name: UV scroll speed, 2D position, one axis of scale, and image
 * texture. Each method looks the object up on every call and does nothing when the lookup gives
 * null. SetScroll treats the object as a filled sprite, and the rest cast it to an animating
 * sprite.
 */
using UnityEngine;

public class CYVINORSprite : MonoBehaviour {
	protected static CYVINORSprite instance;

	public static CYVINORSprite Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ((CYVINORSprite) FindObjectOfType(typeof(CYVINORSprite)));
			}
			return instance;
		}
	}
	
	/**
	 *	@brief		スプライトのuv移動
	 *	@param[in]	spriteName 		スプライト名
	 *	@param[in]	scrollSpeed		移動量
	 */
	public void SetScroll(string spriteName , Vector2 scrollSpeed)
	{
		OTObject spr = OT.ObjectByName(spriteName);
		
		//nullチェック
		if(spr != null){
			(spr as OTFilledSprite).scrollSpeed = scrollSpeed;
		}
	}
	
	public void ObjectMoveXPos(string spriteName , float move)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			// Adds to the current position. The Set methods below replace one axis and keep the
			// other.
			spr.position += new Vector2(move,0);
		}
	}
	
	public void ObjectMoveYPos(string spriteName , float move)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			spr.position += new Vector2(0,move);
		}
	}
	
	public void ObjectSetXPos(string spriteName , float pos)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			spr.position = new Vector2(pos, spr.position.y);
		}
	}
	
	public void ObjectSetYPos(string spriteName , float pos)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			spr.position = new Vector2(spr.position.x, pos);
		}
	}
	
	public void ObjectSetScaleX(string spriteName , float size)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			// Only one axis of localScale changes; the other two are kept.
			Vector3 scale = spr.transform.localScale;
			scale.x = size;
			spr.transform.localScale = scale;
		}
	}
	
	public void ObjectSetScaleY(string spriteName , float size)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			Vector3 scale = spr.transform.localScale;
			scale.y = size;
			spr.transform.localScale = scale;
		}
	}
	
	public void ObjectSetImage(string spriteName , string imageName)
	{
		OTAnimatingSprite spr = (OTAnimatingSprite)OT.ObjectByName(spriteName);
		
		if(spr != null){
			// The texture is loaded from a Resources folder by name on every call.
			Texture tex = (Texture)Resources.Load(imageName);
			
			spr._image = tex;
		}
	}
}
