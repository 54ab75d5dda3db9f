using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One species' map animals. EnableAnimals and ClearData only toggle active state and keep list
/// entries, so FindDisableAnimalObject can hand inactive objects out again.
/// </summary>
public class AnimalSpecies {
	protected AnimalInfo m_animalInfo = null;
	protected List<MapAnimal> m_ltAnimals = new List<MapAnimal>();

	//--------------------------------------------------------------------------
	/**
	* @name 생성자(초기화)
	* @param none
	* @return none
	*/
	public AnimalSpecies(AnimalInfo _animalInfo) {
		m_animalInfo = _animalInfo;
	}
	//--------------------------------------------------------------------------
	/**
	 * @name 생성되었을 때 실행
	 * @param none
	 * @return none
	*/
	public virtual void OnStart(){ }
	//--------------------------------------------------------------------------
	/**
	 * @name 업데이트 함수
	 * @param none
	 * @return none
	*/
	public virtual void OnUpdate(){ }
	//--------------------------------------------------------------------------
	/**
	 * @name 같은 종류의 동물
	 * @param none
	 * @return none
	*/
	public List<AnimalInfo> GetAnimalGroup(int gNo){
		// The dictionary indexer throws KeyNotFoundException when gNo has no group.
		return UserManager.USER.animals.AnimalGroupDic[gNo];
	}
	//--------------------------------------------------------------------------
	/**
	 * @name 같은 종류의 동물
	 * @param none
	 * @return none
	*/
	public List<MapAnimal> GetAnimalList() {
		return this.m_ltAnimals;
	}
	//--------------------------------------------------------------------------
	/**
	 * @name 가까운 동물 가져오기
	 * @param none
	 * @return none
	*/
	public List<MapAnimal> GetNeighbors(MapAnimal mapAnimal, float radius) {
		List<MapAnimal> ltNeighbors = new List<MapAnimal>();

		foreach(MapAnimal animal in this.m_ltAnimals) {
			// The reference animal is skipped by identity, so it need not be in this list.
			if (animal == mapAnimal) {
				continue ;
			}

			// Full 3D distance with an inclusive bound, so radius 0 still returns animals at
			// exactly the same position.
			if (Vector3.Distance (mapAnimal.transform.position, animal.transform.position) <= radius) {
				ltNeighbors.Add (animal);
			}
		}

		return ltNeighbors;
	}
	//--------------------------------------------------------------------------
	/**
	 * @name 동물들 활성화 상태 설정
	 * @param none
	 * @return none
	*/
	public void EnableAnimals(bool enable_state = true) {
		foreach (MapAnimal animal in this.m_ltAnimals) {
			UIHelper.SetActive (animal, enable_state);
		}
	}
	//--------------------------------------------------------------------------
	/**
	* @name 동물들을 모두 비활성화한다.
	* @param none
	* @return none
	*/
	public void ClearData() {
		foreach(MapAnimal animal in m_ltAnimals) {
			UIHelper.SetActive(animal, false);
		}
	}
	//--------------------------------------------------------------------------
	/**
	 * @name 비활성 동물 찾기
	 * @param none
	 * @return none
	*/
	public MapAnimal FindDisableAnimalObject() {
		// Returns null when every animal is active. isActiveAndEnabled is also false when only the
		// component is disabled.
		return m_ltAnimals.Find (item => item.isActiveAndEnabled == false);
	}
	//--------------------------------------------------------------------------
	/**
	* @name 동물들 리스트
	* @param none
	* @return none
	*/
	public void AddAnimal(MapAnimal mapAnimal) {
		this.m_ltAnimals.Add (mapAnimal);
	}
	//--------------------------------------------------------------------------
	/**
	* @name 동물들 리스트
	* @param none
	* @return none
	*/
	private void RemoveAnimal(MapAnimal animal) {
		this.m_ltAnimals.Remove (animal);
	}
	//--------------------------------------------------------------------------
	/**
	* @name 소유객체 가져오기
	* @param none
	* @return none
	*/
	public MapAnimal GetMapAnimal(int iIndex = 0) {
		// Throws ArgumentOutOfRangeException on an empty list; index 0 is the first animal added.
		return m_ltAnimals[iIndex];
	}
	//--------------------------------------------------------------------------
	/**
	* @name 동물들 데이터 초기화
	* @param none
	* @return none
	*/
	public void AllInitDataAnimals() {
		foreach(MapAnimal animal in m_ltAnimals) {
			animal.InitData ();
		}
	}
	//--------------------------------------------------------------------------
}
