using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// behave is a bit mask of the BEHAVE_ flags; BEHAVE_NONE disables highlighting and sound.
/// </summary>
public class ui_button_t : ui_building_block_t
{
	public const int			BEHAVE_NONE=0;
	public const int			BEHAVE_ANIMPRESS=1;					// makes button highlight when pressed
	public const int			BEHAVE_ANIMOVER=2;					// makes button highlight when mouse is over
	public const int			BEHAVE_MAKESOUND=4;					// have buttons make sound when mouse is over, pressed, or released

	private	ui_building_block_t.ui_event_callback_t on_click;

	private				int behave;
	private				ui_graphic_t button_g;
	private				uint sound_play_id;
	private				int press_noise_id;
	private				int rel_noise_id;
	private				int mouseover_noise;
	private				bool is_pressed;
	private				bool is_highlighted;

	// -------- public methods ------------

						// params:
						//		x, y - screen position
						//		width, height - window size
						//		g - graphic (external)

						// NOTE: visible property does not work for buttons, due to highlighting caused by 'MOUSE_ENTER' and 'MOUSE_LEAVE' events

	public				ui_button_t(int x,int y,int width,int height,int behave,ui_graphic_t g,int press_noise_id,
							int rel_noise_id,int mouseover_noise,ui_building_block_t.ui_event_callback_t on_click)
						{
							button_g=g;
							this.on_click=on_click;

							wnd=new ui_window_t();
							wnd.move(x,y);
							wnd.resize(width,height);
							wnd.ev_callback=handle_window_events;
							tree.insert_window(wnd,ui_tree_t.node_e.SELF);
							wnd.add_graphic(g);
							this.behave=behave;
							this.press_noise_id=press_noise_id;
							this.rel_noise_id=rel_noise_id;
							this.mouseover_noise=mouseover_noise;
							is_pressed=is_highlighted=false;
						}

	public	void		change_behavior(int behave)
						{
							this.behave=behave;
						}

	// NOTE: to align text vertically, specify text_align_e.CENTER_VERT as a text align (to ui.draw_text()) and specify Y coordinate of 
	//			of zero.
	public	void		change_text(int margin,ui.text_align_e align,ui.font_style_e style,ui.font_size_e size,string text,Color c)
						{
							// Each call adds a new text entry at offset zero rather than replacing
							// the earlier one.
							wnd.add_text(margin,align,style,size,0,0,text,c);
						}

	// ------------- private methods -------------

	private	void		toggle_highlight()
						{
							// toggle_highlight does nothing when the window has no graphic;
							// is_highlighted is not read by the event handler.
							if (wnd.get_graphic()==null) return;
							is_highlighted=!is_highlighted;
						}

	private	void		handle_window_events(ui_system_t ui_sys,ui_window_t.event_e type,int x,int y,KeyEventArgs k)
						{
							switch (type)
							{							
								case ui_window_t.event_e.LMOUSE_DOWN:
									if ((behave&BEHAVE_ANIMPRESS)!=0) button_g.highlight(true);
									// PlayNoise overwrites sound_play_id each time, so only the
									// most recent sound's play ID is kept.
									if ((behave&BEHAVE_MAKESOUND)!=0) SoundEngine.PlayNoise(press_noise_id,false,ref sound_play_id);
									// Capture routes later mouse events here even outside the
									// button, so LMOUSE_UP reaches the same window that saw the
									// press.
									ui_sys.set_mouse_capture(wnd);
									is_pressed=true;
									break;

								case ui_window_t.event_e.MOUSE_ENTER:
									if ((behave&BEHAVE_ANIMOVER)!=0) button_g.highlight(true);
									if ((behave&BEHAVE_MAKESOUND)!=0) SoundEngine.PlayNoise(mouseover_noise,false,ref sound_play_id);
									break;

								// when button has just been released without moused being inside its boundaries,
								// we need to 'unhighlight' and then release button, in that order
								case ui_window_t.event_e.MOUSE_LEAVE:
									if ((behave&BEHAVE_ANIMOVER)!=0) button_g.highlight(false);
									goto case ui_window_t.event_e.LMOUSE_UP;

								case ui_window_t.event_e.LMOUSE_UP:
									ui_sys.unset_mouse_capture();
									// Only a press that started on this button produces the
									// release sound and on_click; a stray release just clears
									// highlight and capture.
									if (is_pressed)
									{
										is_pressed=false;
										if ((behave&BEHAVE_MAKESOUND)!=0) SoundEngine.PlayNoise(rel_noise_id,false,ref sound_play_id);
										if (on_click!=null) on_click(ui_sys,null);
									}
									if ((behave&BEHAVE_ANIMPRESS)!=0) button_g.highlight(false);
									break;
							}
						}
}
