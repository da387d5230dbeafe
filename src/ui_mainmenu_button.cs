/*
 * A building block whose constructor leaves the inherited window unset.
 */
using System.Windows.Forms;

class ui_mainmenu_button : ui_building_block_t
{
	public						ui_mainmenu_button()
								{									
								}
}
