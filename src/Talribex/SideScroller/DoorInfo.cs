/*
 * Holds the names of the stage and the door that a door links to.
 */
namespace Talribex.SideScroller
{
	public class DoorInfo
	{
		public string linkStageName;
		public string linkDoorName;

		public DoorInfo(string _linkStageName, string _linkDoorName)
		{
			linkStageName = _linkStageName;
			linkDoorName = _linkDoorName;
		}
	}
}
