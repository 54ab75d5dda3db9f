/*
 * Maps buildings to the products they can make, one row per building and product pair. Both
 * lookups first resolve the building through CfgBuild. Multi buildings are resolved to their
 * no_re, so all copies in a group share one product set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_build_product)]
public class CfgBuildProduct : DataBase
{
	ObscuredInt _build_no   ;
	ObscuredInt _product_no ;
	ObscuredInt _product_cnt;

	public CfgBuildProduct()
	{
	}

	public int build_no   { get { return _build_no   ; } set { _build_no    = value; } }
	public int product_no { get { return _product_no ; } set { _product_no  = value; } }
	public int product_cnt { get { return _product_cnt ; } set { _product_cnt  = value; } }

	public override CKey Key
	{
		get
		{
			if (key == null)
			{
				// The key combines build_no and product_no, so each pair is one row.
				key = new CKey(
					  build_no
					, product_no
				);
			}
			return key;
		}
	}

    /// <summary>
    /// 건설물 재료 리스트
    /// </summary>
    /// <param name="buildNo"></param>
    /// <returns></returns>
    public static List<CfgProduct> GetProductList(int buildNo, bool addNextItem = true)
    {
        List<CfgBuildProduct> builds = DataManager.GetCfgList<CfgBuildProduct>();
        if (builds == null) return null;

        var build = CfgBuild.Get(buildNo);

        // For a building with a positive is_multi, products are listed under its no_re rather than
        // its own number.
        var bNo = build.is_multi > 0 ? build.no_re : build.no;

        var cfgBuildProducts = builds.FindAll(item => item.build_no == bNo);

        List<CfgProduct> products = new List<CfgProduct>();
        for (int i = 0; i < cfgBuildProducts.Count; i++)
        {
            var product = CfgProduct.Get(cfgBuildProducts[i].product_no);
            products.Add(product);
        }

        // Sorts the products by ascending open_lv.
        products.Sort((CfgProduct x, CfgProduct y) =>
        {
            if (x.open_lv < y.open_lv)
                return -1;
            else
                return 1;
        });

        if (addNextItem)
        {
            // Finds the first product still locked at the user's level.
            int index = products.FindIndex(item => UserManager.USER.lv < item.open_lv);
            if (index > -1 && index < products.Count)
            {
                for (int i = 0, max = products.Count; i < max; i++)
                {
                    // Each pass after the locked index drops the last item, which leaves index + 1
                    // items: every unlocked product plus the first locked one. With open_lv 1, 3,
                    // 5, 7 and 9 and user level 4, the index is 2 and the list keeps 1, 3 and 5.
                    if (i > index) products.RemoveAt(products.Count - 1);
                }
            }
            else
            {
                products.RemoveAll(item => UserManager.USER.lv < item.open_lv);
            }
        }
        else
        {
            // Without addNextItem, every locked product is dropped.
            products.RemoveAll(item => UserManager.USER.lv < item.open_lv);
        }

        return products;
    }

    /// <summary>
    /// 건설할수 있는 재료
    /// </summary>
    /// <param name="buildNo"></param>
    /// <returns></returns>
    public static int GetProductCount(int buildNo, int productNo)
    {
        List<CfgBuildProduct> builds = DataManager.GetCfgList<CfgBuildProduct>();
        if (builds == null) return 0;

        var build = CfgBuild.Get(buildNo);

        var bNo = build.is_multi > 0 ? build.no_re : build.no;

        // Takes the first row matching both the resolved building number and the product, and
        // returns 0 when there is none.
        var cfgBuildProducts = builds.Find(item => item.build_no == bNo && item.product_no == productNo);
        if (cfgBuildProducts == null) return 0;
        return cfgBuildProducts.product_cnt;
    }
}
