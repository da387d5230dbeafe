using System.Windows.Forms;

class ui_unit_control_t : ui_building_block_t
{
	const int					width=590, height=192;
	const int					x=16, y=16;

	// -------- public methods ------------

	public				ui_unit_control_t(sprite_t sprite,
							sprite_t info_btn_sprite,
							sprite_t repair_btn_sprite,
							sprite_t attack_btn_sprite,
							ui_building_block_t.ui_event_callback_t on_info_btn_click,
							ui_building_block_t.ui_event_callback_t on_repair_btn_click,
							ui_building_block_t.ui_event_callback_t on_attack_btn_click)
						{
							wnd=new ui_window_t();
							wnd.move(x,y);
							wnd.resize(width,height);
							wnd.ev_callback=null_handler;
							// The panel's window is the tree root; its pixel test means clicks on
							// transparent parts of the sprite fall to windows beneath.
							tree.insert_window(wnd,ui_tree_t.node_e.SELF);
							wnd.add_graphic(sprite);
							wnd.enable_pixel_test(true);

							// Buttons sit in a row 10 pixels apart, at x 144, 186 and 228, all at
							// y 142 inside the panel.
							int btn_x=144,btn_y=142;
							int margin=10;
							int width_=32,height_=32;

							ui_button_t btn=new ui_button_t(btn_x,btn_y,width_,height_,ui_button_t.BEHAVE_NONE,info_btn_sprite,-1,-1,-1,
								on_info_btn_click);
							// Only each button's window is inserted into this tree; the button's
							// own tree is discarded but its event handler stays attached.
							tree.insert_window(btn.get_root_item().wnd,ui_tree_t.node_e.CHILD);
							
							btn_x+=width_+margin;
							btn=new ui_button_t(btn_x,btn_y,width_,height_,ui_button_t.BEHAVE_NONE,repair_btn_sprite,-1,-1,-1,
								on_repair_btn_click);
							// NEXT_SIBLING leaves cur_item on the new button, so each later button
							// follows the previous one.
							tree.insert_window(btn.get_root_item().wnd,ui_tree_t.node_e.NEXT_SIBLING);
							
							btn_x+=width_+margin;
							btn=new ui_button_t(btn_x,btn_y,width_,height_,ui_button_t.BEHAVE_NONE,attack_btn_sprite,-1,-1,-1,
								on_attack_btn_click);
							tree.insert_window(btn.get_root_item().wnd,ui_tree_t.node_e.NEXT_SIBLING);							
						}

	// --------- private methods -------------

	private	void		null_handler(ui_system_t ui_sys,ui_window_t.event_e type,int x,int y,KeyEventArgs k)
						{
						}
}
