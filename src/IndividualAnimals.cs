/*
 * Runs the base species update, then updates each animal in m_ltAnimals every frame, skipping them
 * all while the first animal is inactive or disabled.
 */
using UnityEngine;

public class IndividualAnimals : AnimalSpecies
{
    public IndividualAnimals(AnimalInfo _animalInfo) : base(_animalInfo) { }
    public override void OnStart() { base.OnStart(); }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!m_ltAnimals[0].isActiveAndEnabled) return;

        foreach (MapAnimal _animal in m_ltAnimals)
        {
            _animal.OnUpdate();
        }
    }
}
