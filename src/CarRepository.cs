/*
 * Chooses car prefabs at random by percentage weight and instantiates them. Awake copies the
 * inspector arrays into static fields and builds a 100-slot lookup table, which the static
 * CreateCar and CreateBackwardCar depend on, so Awake has to run before they are called. Backward
 * cars use the same table, so backwardCarTypes is indexed by the weights given for carTypes.
 */
using UnityEngine;

public class CarRepository : MonoBehaviour {
    public GameObject[] carTypes;
    public int[] carProbabilities;
    public GameObject[] backwardCarTypes;
    /// <summary>
    /// Each of the 100 slots holds a car type index; a type with weight w fills w slots.
    /// </summary>
    static private int[] carProbIndex;
    static private GameObject[] carTypesStatic;
    static private GameObject[] backwardCarTypesStatic;
    static private Quaternion backwardRotation = Quaternion.Euler(0, 180, 0);
    void Awake() {
        carProbIndex = new int[100];
        carTypesStatic = carTypes;
        backwardCarTypesStatic = backwardCarTypes;
        CheckPvalues();
        InitProbabilityIndex();
    }

    /// <summary>
    /// Only logs the problems; building the table still goes ahead.
    /// </summary>
    void CheckPvalues() {
        int sum = 0;

        if (carProbabilities.Length != carTypes.Length) {
            Debug.LogError("carProbabilities.Length != carType.Length");
        }

        for (int i = 0; i < carProbabilities.Length; i++) {
            sum += carProbabilities[i];
        }
        if (sum != 100) {
            Debug.LogError("Sum of probabilities not equal 100. now:" + sum);
        }
    }

    void InitProbabilityIndex() {
        int index = 0;
        int prevValue = 0;
        for (int i = 0; i < carProbIndex.Length; i++) {
            carProbIndex[i] = index;
            // Weights are used cumulatively. Example: weights 50,50 give type 0 slots 0..49 and
            // type 1 slots 50..99.
            if (i + 1 >= prevValue + carProbabilities[index]) {
                prevValue += carProbabilities[index];
                ++index;
            }
        }
    }

    public static GameObject CreateCar()
    {
        // Spawned far away at (-100,-100,-100); the caller places it afterwards.
        return Instantiate(carTypesStatic[GetRandomCarIndex()],
                           new Vector3(-100.0f,-100.0f,-100.0f),
                           Quaternion.identity);
    }

    public static GameObject CreateBackwardCar(Vector3 position, Transform parent) {
        return Instantiate(backwardCarTypesStatic[GetRandomCarIndex()],
                           position,
                           backwardRotation,
                           parent);
    }

    static private int GetRandomCarIndex() {
        // The integer Range excludes its upper bound, giving 0..99, one value per table slot.
        int randomNumber = Random.Range(0, 100);
        return carProbIndex[randomNumber];
    }
}
