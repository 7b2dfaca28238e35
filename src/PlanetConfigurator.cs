/*
 * A ScriptableObject asset, made from the CustomAsset/PlanetConfiguration menu, that bundles one
 * planet's PlanetInfo with its business, MineBaseAmontConfig and launch-pad configs and three
 * sprites. Awake points PlanetInfo's business array at the array held by businessConfig.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlanetConfiguration", menuName = "CustomAsset/PlanetConfiguration", order = 0)]
[System.Serializable]
public class PlanetConfigurator : ScriptableObject
{
	public PlanetInfo PlanetInfo;
	[Header("Business Configs and Planet Sprites")]
	[Space]
	public BusinessScriptable businessConfig;
	public MineBaseAmontConfig mineBaseAmontConfig;
	public LaunchPadUpgradeConfig launchPadUpgradeConfig;
	public Sprite ground;
	public Sprite underGround;
	public Sprite sky;

	void Awake()
	{
		PlanetInfo.businessConfig = new Business [0];
		PlanetInfo.businessConfig = businessConfig.business;
	}
}
