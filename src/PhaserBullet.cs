/// <summary>
/// Adds nothing of its own and behaves exactly as a DirectionalBullet.
/// </summary>
public class PhaserBullet : DirectionalBullet
{
}
