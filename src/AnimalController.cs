/*
 * Creates, tracks and drives the animals shown on the map. AddAnimal reuses a disabled instance of
 * a species or clones a prefab and attaches the MapAnimal subclass picked from the config's
 * move_type and type_pattern. Instances are grouped by group number, then by animal number.
 * DrawAnimals rebuilds the scene from an AnimalCenterInfo, and the later bulk enable and disable
 * calls walk that stored info again. Unity's Start and Update are forwarded to every registered
 * species each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityCustomDebug;

public class AnimalController : SingletoneObject<AnimalController>
{
	#region Animal

	/// <summary>
	/// Outer key is AnimalInfo.group_no, inner key is AnimalInfo.no; each AnimalSpecies owns every
	/// MapAnimal instance created for that animal number.
	/// </summary>
	private Dictionary<int, Dictionary<int, AnimalSpecies>> m_dtAnimalSpeciesGroup = new Dictionary<int, Dictionary<int, AnimalSpecies>>(); // <gNo,<aNo,AnimalSpecies>>
	private Dictionary<int, List<AnimalMoveTile>> m_dtTileGroup = new Dictionary<int, List<AnimalMoveTile>>();
	/// <summary>
	/// Set only by DrawAnimals; the Edit/All enable and disable methods walk it, so they must not
	/// run before the first DrawAnimals.
	/// </summary>
	private AnimalCenterInfo m_ltAnimaCenterlInfo;
	/// <summary>
	/// Loaded and cloned once per created animal; the behaviour comes from the component type added
	/// afterwards, not from the prefab.
	/// </summary>
	protected const string PATH_OBJECT_PREFAB = "Base/Map/Prefabs/Object";
	#endregion

	/// <summary>
	/// 애니멀 그룹 초기화
	/// </summary>
	private void Start()
	{
		// Only species already registered when Start runs get OnStart here; species added later
		// through AddAnimal do not pass through this loop.
		foreach (KeyValuePair<int, Dictionary<int, AnimalSpecies>> group in m_dtAnimalSpeciesGroup)
		{
			foreach (KeyValuePair<int, AnimalSpecies> unit in group.Value)
			{
				unit.Value.OnStart();
			}
		}
	}


	private void Update()
    {
		foreach (KeyValuePair<int, Dictionary<int, AnimalSpecies>> group in m_dtAnimalSpeciesGroup)
		{
			foreach (KeyValuePair<int, AnimalSpecies> unit in group.Value)
			{
				// Every registered species gets OnUpdate each frame, whether or not its animals
				// are currently enabled.
				unit.Value.OnUpdate();
			}
		}
	}


	/// <summary>
	/// 애니멀 그룹 만들기 -- 해당 그룹이 있으면 Add 없으면 Create -- 만들어진 뒤 Select를 통해 요청받은 종류에 맞는 객체 생성
	/// </summary>
	private void MakeAnimalSpeciesGroup(AnimalInfo animalInfo)
	{
		AddAnimal(animalInfo);
	}



	

	/// <summary>
	/// 개별 애니멀 타입 세팅
	/// </summary>
	private MapAnimal SelectIndividualAnimalType(AnimalInfo animalInfo)
	{
		MapAnimal animal = null;

		if (animalInfo == null)
		{
			HDebug.SLogError("animalInfo 값이 null이다.");
			return null;
		}

		// type_pattern 1, 2 and 3 map to the escape, jump and normal ground animals; any other
		// value leaves the result null.
		if (animalInfo.CfgAnimal.type_pattern == 1)
		{
			// 스테이지이벤트 애니멀 
			animal = CreateAniaml<MapEscapeEventGroundAnimal>();
		}
		else if (animalInfo.CfgAnimal.type_pattern == 2)
		{
			// 자연스러운이벤트 애니멀 
			animal = CreateAniaml<MapJumpEvenGroundAnimal>();
		}
		else if (animalInfo.CfgAnimal.type_pattern == 3)
		{
			// 일반 애니멀 
			animal = CreateAniaml<MapNormalEvenGroundAnimal>();
		}
		else
		{
			//unknow
		}

		return animal;
	}

	/// <summary>
	/// 집합 애니멀 타입 세팅
	/// </summary>
	private MapAnimal SelectCollectiveAnimalType(AnimalInfo animalInfo)
	{
		MapAnimal animal = null;

		if (animalInfo == null)
		{
			HDebug.SLogError("animalInfo 값이 null이다.");
			return null;
		}

		// Only type_pattern 1 is handled here; any other value returns null.
		if (animalInfo.CfgAnimal.type_pattern == 1)
		{
			// 스테이즈 이벤트 유닛
			animal = CreateAniaml<MapSeparateEventAirAnimal>();
		}
		else
		{
			//unknow
		}

		// AddAnimal calls SetAnimal again on the returned animal at its end, so a collective
		// animal receives it twice.
		if (animal != null)
			animal.SetAnimal(animalInfo);

		return animal;
	}

	public T CreateAniaml<T>() where T : MapAnimal
	{
		// Each call loads the prefab, clones it under MapManager's AnimalParent and then attaches
		// T, so T alone sets the animal's behaviour.
		GameObject prefab = ResourceManager.Instance.Load<GameObject>(PATH_OBJECT_PREFAB);
		GameObject obj = Instantiate(prefab);
		UIHelper.SetParent(obj, MapManager.Instance.AnimalParent);
		return obj.AddComponent<T>();
	}

	public void AddAnimal(AnimalInfo animalInfo)
	{
		// Without config data neither move_type nor type_pattern can be read, so nothing is
		// created.
		if (animalInfo.CfgAnimal == null)
		{
			HDebug.SLogError("animalInfo.CfgAnimal 값이 null 이다. - DB데이터가 없음");
			return;
		}

		// 초기화 코드
		if(m_dtAnimalSpeciesGroup == null)
		{
			m_dtAnimalSpeciesGroup = new Dictionary<int, Dictionary<int, AnimalSpecies>>();
		}

		// 종별로 이미 만들어 졌는지 확인
		// 만들어졌으면 객체만 활성화
		// 만들어진게 없다면 애니멀 종류 선택해서 만들기
		MapAnimal animal = null;

		// Three cases. If the species exists, a disabled instance is reused, or a new one is
		// created when none is free. If only the group exists, the species is created first. If
		// neither exists, both are. For example, a first call with group_no 3, no 12 and move_type
		// 1 creates group 3, an IndividualAnimals under 12, and one new animal.
		if (m_dtAnimalSpeciesGroup.ContainsKey(animalInfo.group_no))
		{
			if (m_dtAnimalSpeciesGroup[animalInfo.group_no].ContainsKey(animalInfo.no))
			{
				//애니멀을 찾아서 false인지 판단
				animal = m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].FindDisableAnimalObject();

				if (animal == null)
				{
					// move_type 1 selects the individual path and 2 the collective path; any other
					// value adds nothing and leaves animal null.
					if (animalInfo.CfgAnimal.move_type == 1)
					{
						animal = SelectIndividualAnimalType(animalInfo);
						m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
					}
					else if (animalInfo.CfgAnimal.move_type == 2)
					{
						animal = SelectCollectiveAnimalType(animalInfo);
						m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
					}
					else
					{

					}
				}
			}
			else
			{
				var animals = (AnimalSpecies)null;

				if (animalInfo.CfgAnimal.move_type == 1)
				{
					animals = new IndividualAnimals(animalInfo);
					m_dtAnimalSpeciesGroup[animalInfo.group_no].Add(animalInfo.no, animals);

					animal = SelectIndividualAnimalType(animalInfo);
					m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
				}
				else if (animalInfo.CfgAnimal.move_type == 2)
				{
					animals = new CollectiveAnimals(animalInfo);
					m_dtAnimalSpeciesGroup[animalInfo.group_no].Add(animalInfo.no, animals);

					animal = SelectCollectiveAnimalType(animalInfo);
					m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
				}
				else
				{

				}
			}
		}
		else
		{
			m_dtAnimalSpeciesGroup.Add(animalInfo.group_no, new Dictionary<int, AnimalSpecies>());

			var animals = (AnimalSpecies)null;

			if (animalInfo.CfgAnimal.move_type == 1)
			{
				animals = new IndividualAnimals(animalInfo);
				m_dtAnimalSpeciesGroup[animalInfo.group_no].Add(animalInfo.no, animals);

				animal = SelectIndividualAnimalType(animalInfo);
				m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
			}
			else if (animalInfo.CfgAnimal.move_type == 2)
			{
				animals = new CollectiveAnimals(animalInfo);
				m_dtAnimalSpeciesGroup[animalInfo.group_no].Add(animalInfo.no, animals);

				animal = SelectCollectiveAnimalType(animalInfo);
				m_dtAnimalSpeciesGroup[animalInfo.group_no][animalInfo.no].AddAnimal(animal);
			}
			else
			{
			}
		}

		// Applies the info to either the reused or the newly created instance.
		if (animal != null)
			animal.SetAnimal(animalInfo);
	}

	
	

	/// <summary>
	/// The order matters: the info is stored first, so AllInitDataAnimals passes its null check and
	/// resets and hides every existing species before the owned animals are added and shown again.
	/// </summary>
	public void DrawAnimals(AnimalCenterInfo info)
	{
		m_ltAnimaCenterlInfo = info;
		AllInitDataAnimals();
		foreach (KeyValuePair<int, List<AnimalInfo>> group in m_ltAnimaCenterlInfo.AnimalGroupDic)
		{
			foreach (AnimalInfo animal in group.Value)
			{
				// An animal counts as owned when it has a level or soul above zero; other entries
				// are skipped and stay hidden.
				if (animal.lv > 0 || animal.soul > 0)
				{
					MakeAnimalSpeciesGroup(animal);
					EnableAnimals(animal.group_no, animal.no,true);
				}
			}
		}
		// Observers are notified only after every owned animal has been placed and enabled.
		MessageManager.NotifyObservers<string>("MAP_DRAW_ANIMAL_COMPLETE");
	}

	/// <summary>
	/// Checks the user's animal data from UserManager, not the drawn info; an entry with level and
	/// soul at zero still returns true.
	/// </summary>
	public bool IsHaveAnimal(int aNo)
	{
		CfgAnimal cfgAnimal = CfgAnimal.Get(aNo);
		List<AnimalInfo> animalList = GetAnimalGroup(cfgAnimal.group_no);

		if (animalList == null) return false;

		int index = animalList.FindIndex(animal => { return animal.no == aNo; });

		if (index >= 0) return true;

		return false;
	}

	public AnimalInfo GetAnimalData(int aNo)
	{
		CfgAnimal cfgAnimal = CfgAnimal.Get(aNo);
		List<AnimalInfo> animalList = GetAnimalGroup(cfgAnimal.group_no);

		if (animalList == null) return null;

		int index = animalList.FindIndex(animal => { return animal.no == aNo; });
		
		if (index < 0) return null;

		return animalList[index];
	}

	public List<AnimalInfo> GetAnimalGroup(int gNo)
	{
		// gNo must already be a key of the user's AnimalGroupDic, or the Dictionary indexer throws
		// KeyNotFoundException instead of returning null.
		return UserManager.USER.animals.AnimalGroupDic[gNo];
	}

	public List<MapAnimal> GetAnimalList(int gNo, int aNo)
	{
		// Returns null when the pair was never created by AddAnimal.
		if (m_dtAnimalSpeciesGroup.ContainsKey(gNo) && m_dtAnimalSpeciesGroup[gNo].ContainsKey(aNo))
		{
			return m_dtAnimalSpeciesGroup[gNo][aNo].GetAnimalList();
		}

		return null;
	}

	/// <summary>
	/// Searches only the animal's own species, skips the animal itself, and counts distances up to
	/// and including radius. It returns null when the species is not registered.
	/// </summary>
	public List<MapAnimal> GetNeighbors(MapAnimal animal, float radius)
	{
		if (m_dtAnimalSpeciesGroup.ContainsKey(animal.AnimalInfo.group_no)
			&& m_dtAnimalSpeciesGroup[animal.AnimalInfo.group_no].ContainsKey(animal.AnimalInfo.no))
		{
			List<MapAnimal> neighbors = new List<MapAnimal>();
			List<MapAnimal> units = GetAnimalList(animal.AnimalInfo.group_no, animal.AnimalInfo.no);
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i] == animal)
					continue;

				if (Vector3.Distance(animal.transform.position, units[i].transform.position) <= radius)
				{
					neighbors.Add(units[i]);
				}
			}
			return neighbors;
		}

		return null;
	}

	/// <summary>
	/// Re-enables the same owned set that DrawAnimals chose, using the same lv/soul rule.
	/// </summary>
	public void EditEnableAnimals()
	{
		foreach (KeyValuePair<int, List<AnimalInfo>> group in m_ltAnimaCenterlInfo.AnimalGroupDic)
		{
			foreach (AnimalInfo animal in group.Value)
			{
				if (animal.lv > 0 || animal.soul > 0)
				{
					EnableAnimals(animal.group_no, animal.no, true);
				}
			}
		}
	}

	public void EditDisableAnimals()
	{
		foreach (KeyValuePair<int, List<AnimalInfo>> group in m_ltAnimaCenterlInfo.AnimalGroupDic)
		{
			foreach (AnimalInfo animal in group.Value)
			{
				if (animal.lv > 0 || animal.soul > 0)
				{
					EnableAnimals(animal.group_no, animal.no, false);
				}
			}
		}
	}

	public void AllEnableAnimals()
	{
		foreach (KeyValuePair<int, List<AnimalInfo>> group in m_ltAnimaCenterlInfo.AnimalGroupDic)
		{
			foreach (AnimalInfo animal in group.Value)
			{
				if (animal.lv > 0 || animal.soul > 0)
				{
					EnableAnimals(animal.group_no, animal.no, true);
				}
			}
		}
	}

	public void AllDisableAnimals()
	{
		foreach (KeyValuePair<int, List<AnimalInfo>> group in m_ltAnimaCenterlInfo.AnimalGroupDic)
		{
			foreach (AnimalInfo animal in group.Value)
			{
				if (animal.lv > 0 || animal.soul > 0)
				{
					EnableAnimals(animal.group_no, animal.no, false);
				}
			}
		}
	}

	public void AllInitDataAnimals()
	{
		// Before any DrawAnimals there is nothing to reset.
		if(m_ltAnimaCenterlInfo == null)
		{
			return;
		}

		foreach (KeyValuePair<int, Dictionary<int, AnimalSpecies>> group in m_dtAnimalSpeciesGroup)
		{
			foreach (KeyValuePair<int, AnimalSpecies> unitGroup in group.Value)
			{
				// Each species resets its own instances and is then hidden; DrawAnimals enables
				// the owned ones again afterwards.
				unitGroup.Value.AllInitDataAnimals();
				unitGroup.Value.EnableAnimals(false);
			}
		}
	}
	
	/// <summary>
	/// Groups are scanned in dictionary order, and the first group holding aNo answers, with iIndex
	/// passed on to that species.
	/// </summary>
	public MapAnimal GetMapAnimal(int aNo, int iIndex = 0)
	{
		foreach(KeyValuePair<int, Dictionary<int, AnimalSpecies>> gData in m_dtAnimalSpeciesGroup)
		{
			if (gData.Value.ContainsKey(aNo))
			{
				return gData.Value[aNo].GetMapAnimal(iIndex);
			}
		}

		return null;
	}

	/// <summary>
	/// Unknown group or animal numbers are ignored silently.
	/// </summary>
	private void EnableAnimals(int gNo, int aNo, bool enable_state = true)
	{
		if (m_dtAnimalSpeciesGroup.ContainsKey(gNo) && m_dtAnimalSpeciesGroup[gNo].ContainsKey(aNo))
		{
			m_dtAnimalSpeciesGroup[gNo][aNo].EnableAnimals(enable_state);
		}
	}

	/// <summary>
	/// Entering edit mode hides every owned animal; DeactivateEditMode shows them again through the
	/// singleton instance.
	/// </summary>
	public void ActivateEditMode()
	{
		if (null != AnimalController.Instance)
		{
			AnimalController.Instance.EditDisableAnimals();
		}
	}

	public void DeactivateEditMode()
	{

		if (null != AnimalController.Instance)
		{
			AnimalController.Instance.EditEnableAnimals();
		}
	}
}
