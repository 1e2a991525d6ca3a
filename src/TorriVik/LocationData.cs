/*
 * Holds thirteen public string fields, with lat and lon kept as text rather than numbers; the
 * class has no methods and no Serializable attribute.
 */
using UnityEngine;

namespace TorriVik {
public class LocationData {
  public string status;
  public string country;
  public string countryCode;
  public string region;
  public string regionName;
  public string city;
  public string zip;
  public string lat;
  public string lon;
  public string timezone;
  public string isp;
  public string org;
  public string query;
}
}
