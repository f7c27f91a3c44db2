/// <summary>
/// Published by the kernel when the services are loaded and the inventory may be set up.
/// </summary>
public struct OnInitInventoryEvent
{
}
