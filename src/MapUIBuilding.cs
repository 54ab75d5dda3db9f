/*
 * Shows a building's localized name on the map and, for public buildings only, a "+N" reputation
 * badge; SetData stores the target and redraws at once.
 */
using UnityEngine;

[MapUI(Type = typeof(MapUIBuilding), PrefabPath = "MapUIBuilding", IsManaged = true)]
public class MapUIBuilding : MapUIBehaviour {

    [Header("[MapUIBuilding]")]
	public GameObject goHonor;
	public UnityEngine.UI.Text txtHonor;
    public UnityEngine.UI.Text txtName;

    #region Procedure Method
    public override void SetData(MapObject mapObject)
    {
        base.SetData(mapObject);

		UpdateUI ();

    }
	#endregion // Procedure Method

	public override void UpdateUI (object param = null) {
		base.UpdateUI (param);

        txtName.text = mapBuilding.CfgBuild.LocalizeName; 

		// Non-public buildings hide the whole badge instead of showing an empty value.
		if (mapBuilding.CfgBuild.IsPublic) {
            txtHonor.text = string.Format("+{0}", mapBuilding.CfgBuild.reputation);
            goHonor.SetActive(true);
		} else {
			goHonor.SetActive (false);
		}
	}
}
