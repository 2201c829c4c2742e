/*
 * Asset listing the car type for each career level, indexed directly by level, plus the player
 * cars.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu]
public class LevelData : ScriptableObject {
    public List<CarType> CarsOnCareerMode;

    public List<PlayerCar> PlayerCars;

    public CarType GetCarTypeOnLevel(int level) {
        return CarsOnCareerMode[level];
    }
}
