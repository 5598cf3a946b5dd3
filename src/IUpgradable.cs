/// <summary>
/// Declares one method that hands an implementer an UpgradeValues to apply.
/// </summary>
public interface IUpgradable {
	void ApplyUpgrade(UpgradeValues aUpgrade);
}
