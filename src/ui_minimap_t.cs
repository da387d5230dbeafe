/*
 * Shows a 256x256 frame window at (16,16) with the given sprite, holding a 203x203 child window
 * whose texture is built here. The frame can be dragged by holding M and moving the mouse;
 * releasing the left button ends the drag and the mouse capture. A left press on the inner window
 * reports its coordinates to on_map_click as args_t.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

internal class ui_minimap_t : ui_building_block_t
{
	private int mouse_x, mouse_y;
	private bool move_ena = false;
	private ui_building_block_t.ui_event_callback_t on_map_click = null;
	public struct args_t
	{
		public int x, y;
	}
	private sprite_t map_sprite = null;
	private ui_window_t map_wnd = null;

	private const int width  = 256;
	private const int height = 256;
	private const int x = 16;
	private const int y = 16;

	public ui_minimap_t(Device dev, sprite_t sprite, ui_building_block_t.ui_event_callback_t on_map_click)
	{
		int i;
		int j;
		int[] res;

		this.on_map_click = on_map_click;

		// create minimap window
		wnd = new ui_window_t();
		wnd.move(x, y);
		wnd.resize(width, height);
		wnd.ev_callback = new ui_window_t.event_callback(minimap_handler);
		tree.insert_window(wnd, ui_tree_t.node_e.SELF);
		wnd.add_graphic(sprite);
		wnd.enable_pixel_test(true);

		map_sprite = new sprite_t(dev, width, height);
		// The locked array holds 65536 = 256*256 ints; index i + j*width is column i, row j.
		// Pixels with both coordinates under 203 are opaque black, and the right and bottom
		// 53-pixel bands get zero alpha.
		res = (int[])map_sprite.sprite_pict.LockRectangle(typeof(int), 0, 0, new int[]{65536});
		for (i = 0; i < width; i++)
		{
			for (j = 0; j < height; j++)
			{
                if ((i  < (width - 53)) && (j < (height - 53)))
				{
					res[i + j * width] = Color.Black.ToArgb();
				}
				else
				{
					res[i + j * width] = 0x00000000;
				}
			}
		}
		map_sprite.sprite_pict.UnlockRectangle(0);
		
		// minimap window
		map_wnd = new ui_window_t();
		// The 11-pixel offset plus 203 size leaves a 42-pixel frame band on the right and bottom
		// (11+203=214, 256-214=42).
		map_wnd.move(x + 11, y + 11);
		map_wnd.resize(width - 53, height - 53);
		map_wnd.ev_callback = new ui_window_t.event_callback(map_click_handler);
		tree.insert_window(map_wnd, ui_tree_t.node_e.CHILD);
		map_wnd.add_graphic(map_sprite);
		// Moves the tree cursor back to the frame after inserting the child.
		tree.goto_item(ui_tree_t.node_e.PARENT);
	}
	public Texture get_map_texture()
    {
		return map_sprite.sprite_pict;
    }

	// event handlers ==========================================================

	// top eventok a szulo a gyereknek adja
	private void minimap_handler(ui_system_t ui_sys, ui_window_t.event_e type, int x, int y, KeyEventArgs k)
	{
		switch (type)
		{
			case ui_window_t.event_e.LMOUSE_DOWN:
				ui_sys.focus_window(this.wnd);
				break;

			case ui_window_t.event_e.LMOUSE_UP:
				move_ena = false;
				ui_sys.focus_window(null);
				wnd.stop_capture_mouse(ui_sys);
				break;

			// -1 marks the first move after M, which only records the position. Later moves shift
			// the window by the difference; for example, from x 40 to 45 moves it 5 right.
			case ui_window_t.event_e.MOUSE_MOVE:
				if (move_ena)
				{
					if (mouse_x != -1)
					{
						wnd.move(wnd.get_x_position() + x - mouse_x, wnd.get_y_position());
					}
			    	if (mouse_y != -1)
					{
						wnd.move(wnd.get_x_position(), wnd.get_y_position() + y - mouse_y);
					}
					mouse_x = x;
					mouse_y = y;
				}
				break;

			case ui_window_t.event_e.KEY_DOWN:
				switch (k.KeyCode)
				{
					// Pressing M arms dragging, captures the mouse and raises the frame within its
					// level.
					case Keys.M:
						move_ena = true;
						mouse_x = mouse_y = -1;
						wnd.capture_mouse(ui_sys);
						ui_sys.set_ontop_relative_to_level(this.wnd);
						break;
				}
				break;
				
			case ui_window_t.event_e.KEY_UP:
				switch (k.KeyCode)
				{
					case Keys.M:
						// Releasing M stops moving, but the capture lasts until the left button is
						// released.
						move_ena = false;
						mouse_x = mouse_y = -1;
						break;
				}
				break;

			case ui_window_t.event_e.MOUSE_ENTER:
				break;

			case ui_window_t.event_e.MOUSE_LEAVE:
				break;
		}
	}
	private void map_click_handler(ui_system_t ui_sys, ui_window_t.event_e type, int x, int y, KeyEventArgs k)
	{
		args_t args;

		switch (type)
		{
			// Only a left press is reported; coordinates are passed on as received.
			case ui_window_t.event_e.LMOUSE_DOWN:
				args.x = x;
				args.y = y;
				on_map_click(ui_sys, args);
				break;
		}
	}
}
