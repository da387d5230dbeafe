/*
 * A draggable panel holding a fire button: the panel window is the tree root, a 32x32 handle at
 * its top-left is its first child, and the button's subtree follows as a sibling of the handle.
 * Clicking the handle toggles a drag in which mouse moves shift the panel.
 */
using System.Windows.Forms;

public class ui_widget_firepanel_t : ui_building_block_t
{
	private	ui_button_t			fire_button;
	private	int					mouse_x,mouse_y;
	private	ui_window_t			panel_wnd;
	private	ui_window_t			move_wnd;
	private	bool				move_area_active=false;
	
	// -------- public methods ------------

	public				ui_widget_firepanel_t(int x,int y,int w,int h,sprite_t panel_sprite,sprite_t button_sprite,
							int press_noise_id,int rel_noise_id,int mouseover_noise_id)
						{
							
							panel_wnd=new ui_window_t();
							panel_wnd.move(x,y);
							panel_wnd.resize(w,h);
							panel_wnd.add_graphic(panel_sprite);	
							panel_wnd.ev_callback=null_handler;
	
							// Offsets are relative to the panel; with a null click callback the
							// button only highlights and plays its noises.
							fire_button=new ui_button_t(64,96,128,64,ui_button_t.BEHAVE_ANIMPRESS|ui_button_t.BEHAVE_MAKESOUND,button_sprite,
								press_noise_id,rel_noise_id,mouseover_noise_id,null);

							move_wnd=new ui_window_t();
							move_wnd.move(14,14);
							move_wnd.resize(32,32);
							move_wnd.ev_callback=handle_move_area_events;
							
							tree.insert_window(panel_wnd,ui_tree_t.node_e.SELF);

								tree.insert_window(move_wnd,ui_tree_t.node_e.CHILD);
								// Steps back to the panel so append_tree attaches the button under
								// it, not under the handle.
								tree.goto_item(ui_tree_t.node_e.PARENT);
							
								tree.append_tree(fire_button.get_root_item());
						}


	public	void		null_handler(ui_system_t ui_sys,ui_window_t.event_e type,int x,int y,KeyEventArgs k)
						{
							System.Console.WriteLine("null_handler()");
						}

	public	void		handle_move_area_events(ui_system_t ui_sys,ui_window_t.event_e type,int x,int y,KeyEventArgs k)
						{				
							// ugly hack to be able to move window wherever you want
							if (type==ui_window_t.event_e.LMOUSE_DOWN)
							{
								move_area_active=!move_area_active;
								// -1 marks no previous position, so the first move after a toggle
								// only records the cursor.
								mouse_x=mouse_y=-1;
								if (move_area_active)
								{
									move_wnd.capture_mouse(ui_sys);
									ui_sys.set_ontop_relative_to_level(panel_wnd);
								}
								else move_wnd.stop_capture_mouse(ui_sys);
							}
							else
							if (type==ui_window_t.event_e.MOUSE_MOVE && move_area_active)
							{
								// The captured handle gets screen coordinates, so each step shifts
								// the panel by the cursor's delta from the last event.
								if (mouse_x!=-1)
								panel_wnd.move(panel_wnd.get_x_position()+x-mouse_x,panel_wnd.get_y_position());
								// E.g. last y 100, now 106: the panel moves down 6.
								if (mouse_y!=-1)
								panel_wnd.move(panel_wnd.get_x_position(),panel_wnd.get_y_position()+y-mouse_y);
								mouse_x=x;
								mouse_y=y;
							}
						}
}
