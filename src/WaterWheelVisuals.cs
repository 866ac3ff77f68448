/// <summary>
/// Adds an array of axle connectors to the water wheel machine visuals.
/// </summary>
public class WaterWheelVisuals : MachineVisuals<WaterWheelInstance, WaterWheelDefinition>
{
    public AxleConnector[] axleConnectors;
}
