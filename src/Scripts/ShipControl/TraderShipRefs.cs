/*
 * Trader ships use the NPC ship reference registry unchanged, adding no members.
 */
namespace Ship
{
	public class TraderShipRefs : NPCShipRefs
	{
	}
}
