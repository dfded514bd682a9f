/*
 * Concrete serializable save type; all its fields come from BaseSaveData.
 */
using UnityEngine;

[System.Serializable]
public class SaveData : BaseSaveData
{

}
