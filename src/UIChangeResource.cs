/*
 * Popup that swaps the displayed sprite of a map building, or rotates it. SetData stores the
 * building. OK looks up a sprite by the atlas and sprite names typed into the input fields and
 * applies it to the building; for lock areas it also records the new sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIChangeResource), UniqueID = "UIChangeResource", PrefabPath = "Depth3/UIChangeResource", IsExternalTouch = true, IsMovable = true, CanvasType = EUICanvasType.FRONT)]
public class UIChangeResource : UIBehaviour
{
	private MapBuilding mapBuilding = null;
	public InputField inputBuildingPath = null;
	public InputField inputBuildingAtlas = null;
	public InputField inputBuildingSprite = null;

	public static UIChangeResource Show(MapBuilding mapBuilding)
	{
		UIChangeResource ui = SingletoneObject<UIManager>.Instance.Show<UIChangeResource>();
		if (null != ui)
			ui.SetData(mapBuilding);
	
		return ui;
	}

	public void SetData(MapBuilding mapBuilding)
	{
		this.mapBuilding = mapBuilding;
	}

	public override void OnButtonOK()
	{
		base.OnButtonOK();
		Sprite sprite = null;

		if (!string.IsNullOrEmpty(inputBuildingPath.text))
		{
		} 
		else if (!string.IsNullOrEmpty(inputBuildingAtlas.text) && !string.IsNullOrEmpty(inputBuildingSprite.text))
		{
			sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(inputBuildingAtlas.text, inputBuildingSprite.text);
		}

		

		// This is assigned even when no sprite was loaded: a filled path field, or a blank atlas
		// or sprite name, leaves sprite null here.
		mapBuilding.spriteBuilding.sprite = sprite;

		// GetType equality matches only objects whose exact type is MapLockArea, not subclasses of
		// it.
		if (null != sprite && mapBuilding.GetType() == typeof(MapLockArea))
		{
			MapLockArea area = (MapLockArea)mapBuilding;
			area.spriteName = sprite.name;
		}


        Hide();
	}
	public void OnButtonRotate()
	{
		mapBuilding.Rotation();
		Hide();
	}
}
