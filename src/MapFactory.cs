/// <summary>
/// Production building whose queued products finish one after another. SetBuilding gives each
/// queued product a finish time from the factory's recorded progress and the previous item.
/// OnUpdate then adds a collect icon for each finished product and plays "action" while any product
/// is unfinished, and RemoveMapUIItem keeps an icon while another finished product of the same kind
/// is still waiting.
/// </summary>
public class MapFactory : MapBuilding
{
    bool m_bActionState;

    public override void OnUpdate()
    {
        // While the building's own et is positive, the base update runs instead of the queue scan.
        if (BuildingInfo.et > 0)
            base.OnUpdate();
        else
        {
            Product product = null;

            // Reset on every update so that "action" plays only while at least one queued product
            // is unfinished.
            m_bActionState = false;

            for (int n = 0; n < BuildingInfo.qu.Count; n++)
            {
                product = BuildingInfo.qu[n];

                if (product.IsComplete)
                    AddMapUIItem(product.pNo);
                else
                    m_bActionState = true;
            }

            PlayAnimation(m_bActionState ? "action" : "idle");
        }
    }

    public override void SetBuilding(BuildingInfo buildingInfo, CfgBuild cfgBuild = null)
    {
        base.SetBuilding(buildingInfo, cfgBuild);

        long qNo = 0;

        Product product = null;

        // Worked example with facQNo 5 and facET 100. qNo 5 gets et 100. qNo 6 has rt 90 and
        // m_time 30, and since facET 100 is later than rt 90 it gets 130. qNo 7 has rt 150 and
        // m_time 20, and since the previous et 130 is earlier than 150 it gets 170.
        for (int n = 0; n < BuildingInfo.qu.Count; n++)
        {
            product = BuildingInfo.qu[n];
            CfgProduct cfgProduct = CfgProduct.Get(product.pNo);

            // Products up to facQNo all share the factory's recorded finish time.
            if (product.qNo <= BuildingInfo.facQNo)
                product.et = BuildingInfo.facET;
            else if (qNo == 0)
            {
                if (BuildingInfo.facET > product.rt)
                    product.et = BuildingInfo.facET + cfgProduct.m_time;
                else
                    product.et = product.rt + cfgProduct.m_time;

                qNo = product.qNo;
            }
            else if (BuildingInfo.qu[n - 1].et > product.rt)
                product.et = BuildingInfo.qu[n - 1].et + cfgProduct.m_time;
            else
                product.et = product.rt + cfgProduct.m_time;
        }
    }

    public override void RemoveMapUIItem(Product product)
    {
        for (int n = 0; n < BuildingInfo.qu.Count; n++)
        {
            // The product being removed is skipped, and if another finished product with the same
            // pNo remains, the icon stays.
            if (product == BuildingInfo.qu[n]) continue;
            if (product.pNo == BuildingInfo.qu[n].pNo && BuildingInfo.qu[n].IsComplete) return;
        }

        if (BuildingInfo.qu.Count == 0)
            PlayAnimation("idle");

        base.RemoveMapUIItem(product);
    }

}
