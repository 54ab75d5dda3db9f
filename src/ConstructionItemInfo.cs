using UnityEngine;

/// <summary>
/// Row data for a construction item: its build config, owned count and display flags.
/// </summary>
public class ConstructionItemInfo : ElementInfo {

    public CfgBuild m_CfgBuild;        // 아이템 세팅을 위해 Product Table 내용
    public int m_Count;                // 보유하고 있는 아이템 Count
    public bool isShowDescription;     // 설명을 보일지 여부
    public bool isNew;                 // 신규 여부. 문제 있을 수 있으니 보이지 않게 설정함.
}
