/*
 * Serializable place holding an address string plus latitude and longitude values.
 */
using System;

[Serializable]
public class GoogleMapLocation
{
    public string address;
    public float latitude;
    public float longitude;
}
