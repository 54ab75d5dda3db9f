/*
 * Maps each product to its materials, keyed by the pair product_no and material_no. GetNeedProduct
 * gathers the material counts one product needs. GetLackProduct compares those counts with the
 * user's item counts and reports only the shortfall.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[DataAttribute(Table = ECfgType.t_cfg_product_material )]
public class CfgProductMaterial : DataBase {

	ObscuredInt _product_no;
	ObscuredInt _material_no;
	ObscuredInt _material_cnt;
	public int product_no { get { return _product_no; } set { _product_no = value; } }
	public int material_no { get { return _material_no; } set { _material_no = value; } }
	public int material_cnt { get { return _material_cnt; } set { _material_cnt = value; } }

	public override CKey Key {
		get {
			if (key == null)
				key = new CKey (product_no, material_no);
			return key;
		}
	}

	/// <summary>
	/// Scans every row. The result maps material_no to material_cnt and is empty, not null, when
	/// the product has no material rows.
	/// </summary>
	public static Dictionary<int, int> GetNeedProduct(int product_no)
	{
		List<CfgProductMaterial> list = DataManager.GetCfgList<CfgProductMaterial> ();
		if (list == null) {
			return null;
		}

		Dictionary<int, int> table = new Dictionary<int, int> ();
		for (int i = 0; i < list.Count; i++) {
			if (list [i].product_no == product_no) {
				table [list [i].material_no] = list [i].material_cnt;
			}
		}

		return table;
	}

	public static Dictionary<int, int> GetLackProduct(int product_no)
	{
		Dictionary<int, int> table = new Dictionary<int, int> ();
		Dictionary<int, int> needTable = GetNeedProduct (product_no);
		foreach (KeyValuePair<int, int> pair in needTable) {
			int currCount = UserManager.Instance.GetItemCount(pair.Key);
			// A negative value means a shortfall. Needing 5 and holding 2 gives -3, which is
			// stored as 3; holding 7 gives 2, and that material is left out.
			int lackCount = currCount - pair.Value;
			if (lackCount < 0)
				table [pair.Key] = Mathf.Abs(lackCount);
		}

		return table;
	}
}
