/*
 * Store region asset: the countries it covers and their toy link.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Data/StoreRegionDataObject")]
public class StoreRegionDataObject : ScriptableObject {
    public List<string> countries;
    public string turnerToyUrl;
}
