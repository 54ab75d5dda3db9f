/// <summary>
/// Farm building that runs the same queue scan as a factory but skips empty slots. It plays
/// "action" while any product is growing, otherwise "complete" when something is ready, otherwise
/// "idle".
/// </summary>
public class MapFarm : MapBuilding
{
    bool m_bActionState;

    public override void OnUpdate()
    {
        if (BuildingInfo.et > 0)
            base.OnUpdate();
        else
        {
            Product product = null;

            m_bActionState = false;
            bool CompletedState = false;

            for (int n = 0; n < BuildingInfo.qu.Count; n++)
            {
                product = BuildingInfo.qu[n];

                // Empty slots are skipped so that they count neither as growing nor as finished.
                if (product.IsEmpty)
                    continue;

                if (product.IsComplete)
                {
                    CompletedState = true;
                    AddMapUIItem(product.pNo);
                }
                else
                    m_bActionState = true;
            }

            PlayAnimation(m_bActionState ? "action" : CompletedState ? "complete" : "idle");
        }
    }

    public override void RemoveMapUIItem(Product product)
    {
        for (int n = 0; n < BuildingInfo.qu.Count; n++)
        {
            // Unlike the factory, any finished product of any kind keeps the icon in place.
            if (BuildingInfo.qu[n].IsComplete)
                return;
        }

        if (BuildingInfo.qu.Count == 0)
            PlayAnimation("idle");

        base.RemoveMapUIItem(product);
    }
}
