/// <summary>
/// Sound config row keyed by id: FilePath joins path and name under Base/Sound, and Key creates its
/// CKey once, then reuses it.
/// </summary>
[DataAttribute(Table = ECfgType.t_cfg_sound)]
public class CfgSound : DataBase
{
	public CfgSound()
    {
		
	}
	
	public string id { set; get; }
	public string path { set; get; }
	public string name { set; get; }
	public int allow_repeat { set; get; }
        
		
	public string FilePath
	{
		get{ return string.Format("Base/Sound/{0}/{1}", path, name); }
	}
	public override CKey Key
	{
		get
		{
			if( key == null ) key = new CKey(id);
			return key;
		}
	}
}   
