/*
 * One text entry with Russian and English variants, serialized inside TextList.
 */
using UnityEngine;

[System.Serializable]
public class MultiText
{
    public string Name;
    public string Ru;
    public string En;
}
