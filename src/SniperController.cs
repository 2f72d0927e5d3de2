/// <summary>
/// The sniper's beam: a laser with the sniper's own inspector values.
/// </summary>
public class SniperController : LaserController
{
}
