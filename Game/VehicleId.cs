/// <summary>
/// The vehicles a level is passed with, lightest first.
/// </summary>
public enum VehicleId
{
    None,
    Car,
    Truck,
    Juggernaut,

    TRUCK = Truck,
    JUGGERNAUT = Juggernaut
}
