/*
 * Turns four corner transforms into the animal storage area of an animal center building and keeps
 * a feeding icon up to date. The corners feed two geometry helpers: a cached list of edge vectors,
 * and a random spawn point near the middle of the area. CheckIconCondition scans every owned
 * animal group against the next-level config. SetBuilding reruns that check after the base setup,
 * so the icon matches the data as soon as the building is placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAnimalCenter : MapBuilding
{
    //--------------------------------------------------------------------------
    [Header("[AnimalCenter]")]
	public Transform[] arrTransform = new Transform[4];
	//--------------------------------------------------------------------------
	List<Vector2> outAnimalStorageLines;
	//--------------------------------------------------------------------------
	public List<Vector2> OutAnimalStorageLines 
	{
		get {
			// The list is built lazily on first read, and after that it is reused as long as it is
			// not empty.
			if(outAnimalStorageLines == null) {
				outAnimalStorageLines = new List<Vector2> ();
			}
			if(outAnimalStorageLines.Count == 0) {
				// Each entry is the edge from one corner to the next. Index 3 links back to 0,
				// which closes the loop. The Vector3 to Vector2 conversion drops z.
				outAnimalStorageLines.Add (arrTransform [1].position - arrTransform [0].position);
				outAnimalStorageLines.Add (arrTransform [2].position - arrTransform [1].position);
				outAnimalStorageLines.Add (arrTransform [3].position - arrTransform [2].position);
				outAnimalStorageLines.Add (arrTransform [0].position - arrTransform [3].position);
			}

			return outAnimalStorageLines;
		}
	}
	//--------------------------------------------------------------------------
	public Vector3 AnimalStorageArea() {
		// A and B are the midpoints of the two pairs of opposite edges. The distances between them
		// give the two widths of the quad.
		Vector3 vMidA0 = arrTransform [0].position + (arrTransform [1].position - arrTransform [0].position) * 0.5f;
		Vector3 vMidA1 = arrTransform [3].position + (arrTransform[2].position - arrTransform [3].position) * 0.5f;
		Vector3 vMidB0 = arrTransform [0].position + (arrTransform [3].position - arrTransform [0].position) * 0.5f;
		Vector3 vMidB1 = arrTransform [2].position + (arrTransform[1].position - arrTransform [2].position) * 0.5f;

		// The half-width of the spawn square is 0.35 of the smaller width. For a 10 by 6 area that
		// is 6 × 0.35 = 2.1.
		float fMinRadius = Mathf.Min (Vector2.Distance (vMidA0, vMidA1), Vector2.Distance (vMidB0, vMidB1)) * 0.35f;

		// The center is the midpoint of the diagonal from corner 3 to corner 1.
		Vector3 vCenter = arrTransform [3].position + (arrTransform [1].position - arrTransform [3].position) * 0.5f;

		// x and y are drawn from a square around the center, for example ±2.1 in the 10 by 6 case.
		// z comes from the building itself, not from the corners.
		Vector3 vResult = new Vector3( 
			Random.Range(vCenter.x -fMinRadius, vCenter.x +fMinRadius), 
			Random.Range(vCenter.y -fMinRadius, vCenter.y +fMinRadius), 
			this.transform.position.z
		);

		return vResult;
	}
	//--------------------------------------------------------------------------
	public override void CheckIconCondition()
	{
		base.CheckIconCondition ();

		bool bFeeding = false;

		foreach(KeyValuePair<int, List<AnimalInfo>> pair in UserManager.USER.animals.AnimalGroupDic) {
			for(int i = 0; i < pair.Value.Count; i++) {
				// Animals with both lv and soul at or below zero are skipped.
				if(pair.Value[i].lv <= 0 && pair.Value[i].soul <= 0) {
					continue;
				}
				CfgAnimalLv cfgAnimalLv = CfgAnimalLv.Get(pair.Value[i].lv +1);
				// When there is no config for the next level, the animal is treated as not
				// feedable.
				if(cfgAnimalLv == null) {
					continue;
				}
				if(pair.Value[i].soul >= cfgAnimalLv.soul ) {
					bFeeding = true;
					// One animal with enough soul is enough, so this break and the outer one stop
					// the scan early.
					break;
				}
			}
			if(bFeeding == true) {
				break;
			}
		}
			

		if(bFeeding == true) {
			ShowMapUIIcon("icon_cash", ShowUI);
		}
		else {
			HideMapUIIcon();
		}
	}
	//--------------------------------------------------------------------------
	public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
	{
		base.SetBuilding(buildingInfo, cfgBuild);

		CheckIconCondition();
	}
	//--------------------------------------------------------------------------
	public override void CheckFindConfinedObjectInBuilding()
	{
		base.CheckFindConfinedObjectInBuilding ();

	}
	//--------------------------------------------------------------------------
	public override void CheckFindLiberatedObjectInBuilding()
	{
		base.CheckFindLiberatedObjectInBuilding ();
	}
}
