using UnityEngine;

/// <summary>
/// Represents a geographical region with its location details
/// </summary>
[System.Serializable]
public class Region
{
    /// <summary>
    /// Country code
    /// </summary>
    public string countryCode;

    /// <summary>
    /// Name of the country
    /// </summary>
    public string country;

    /// <summary>
    /// Code of the region within the country
    /// </summary>
    public string regionCode;

    /// <summary>
    /// Name of the region within the country
    /// </summary>
    public string region;
        
    /// <summary>
    /// Name of the city
    /// </summary>
    public string city;

    /// <summary>
    /// Time zone of the region
    /// </summary>
    public string timezone;
}
