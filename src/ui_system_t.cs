using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Collections;
using System.Windows.Forms;

public class ui_system_t
{
	// children pointers to the right, siblings down

	private	ui_tree_t				tree;
	private ui_window_t				mouse_cap_wnd;
	private	ui_window_t				last_ev_wnd;
	private	ui_window_t				focus_wnd;

	// ---------- public methods ------------
	
							// NOTE: in the first level of sibling windows (i.e. immediate siblings of the root
							//			window) the z order is inverted (i.e. the first window is deepest in the z
							//			space in relation with other first level siblings)

							// params:
							//		root_wnd - window denoting screen area (usually covers the entire screen)
	public					ui_system_t(ui_window_t root_wnd)
							{
								tree=new ui_tree_t();
								tree.insert_window(root_wnd,ui_tree_t.node_e.SELF);
								mouse_cap_wnd=null;
								last_ev_wnd=null;
								focus_wnd=root_wnd;
							}

	public	void			add_toplevel_subtree(ui_tree_item_t subtree)
							{
								tree.append_tree(subtree);
							}

	public	void			reset_tree()
							{
								// Keeps only the root window; focus_wnd is not reset and may still
								// point to a removed window.
								ui_window_t root_wnd=tree.get_root_item().wnd;
								tree=new ui_tree_t();
								tree.insert_window(root_wnd,ui_tree_t.node_e.SELF);
								mouse_cap_wnd=null;
								last_ev_wnd=null;
							}

	public	void			send_event_to_root_window(ui_window_t.event_e type,int x,int y,KeyEventArgs k)
							{
								// send event to root (first) window, e.g. this is the main layer
								tree.get_root_item().wnd.ev_callback(this,type,x,y,k);
							}

	public	void			translate_coords_to_root_window(ui_window_t wnd,out int x_ret,out int y_ret)
							{
								// Sums positions from the window up to the root; a window with
								// item null yields (0,0).
								ui_tree_item_t node=wnd.item;
								x_ret=y_ret=0;

								while (node!=null)
								{
									x_ret+=node.wnd.get_x_position();
									y_ret+=node.wnd.get_y_position();
									node=node.parent;
								}
							}

	public	void			render()
							{
								render_tree(tree.get_root_item());
							}

	public	void			render_tree(ui_tree_item_t item)
							{
								int xoff=0;
								int yoff=0;

								traverse(xoff,yoff,item);
							}

	private	void			traverse(int xoff,int yoff,ui_tree_item_t item)
							{
								// A hidden window is skipped with its children, as in hit testing.
								if (item==null || item.wnd.is_hidden()) return;

								// Offsets accumulate down the tree, so a child is drawn relative
								// to its parent's absolute position; siblings later in the list
								// are drawn on top.
								xoff+=item.wnd.get_x_position();
								yoff+=item.wnd.get_y_position();

								render_window(xoff,yoff,item.wnd);

								item=item.child;

								while (item!=null)
								{
									traverse(xoff,yoff,item);
									item=item.sibling;
								}
							}

	public	void			render_window(int xoff,int yoff,ui_window_t wnd)
							{
								if (wnd.is_hidden()) return;
								
								ui_graphic_t g=wnd.get_graphic();

								if (g!=null) g.draw(xoff,yoff);

								ArrayList texts=wnd.get_texts();

								foreach (ui_window_t.txt_entry_t text in texts)
									ui.draw_text(wnd,text.margin,text.align,text.style,text.size,text.x,text.y,text.text,text.c);
							}

	public	void			process_key_input(KeyEventArgs k,ui_window_t.event_e type)
							{
								focus_wnd.ev_callback(this,type,0,0,k);
							}

	public	void			process_mouse_input(int x,int y,ui_window_t.event_e type)
							{
								ui_tree_item_t item=tree.get_root_item();
								int xoff=0;
								int yoff=0;
								int xpass=x;
								int ypass=y;

								ui_window_t found_wnd=null;

								if (mouse_cap_wnd==null)
								while (item!=null)
								{
									// find a window under cursor with the highest z order

									ui_tree_item_t found_item=null;
									do
									{				
										// Later siblings overwrite found_item, so the last
										// matching sibling wins; siblings later in the list are
										// treated as higher in z order.
										if (x>=xoff+item.wnd.get_x_position() &&
											y>=yoff+item.wnd.get_y_position() &&
											x<xoff+item.wnd.get_x_position()+item.wnd.get_width() &&
											y<yoff+item.wnd.get_y_position()+item.wnd.get_height() && !item.wnd.is_hidden())
											found_item=item;
										item=item.sibling;
									} while (item!=null);

									// The search then descends into the hit window's children, so
									// the deepest hit window receives the event.
									item=found_item;

									if (item!=null)
									{
										xoff+=item.wnd.get_x_position();
										yoff+=item.wnd.get_y_position();

										// pixel test in order to pick the correct window (useful for overlapping windows only)									
										ui_graphic_t btn_graphic=item.wnd.get_graphic();

										bool test_ok=true;

										// we don't do the pixel test for graphics that have no associated alpha buffers
										if (btn_graphic!=null && item.wnd.is_pixel_test_enabled()) test_ok=btn_graphic.test_pixel(x-xoff,y-yoff);

										// A failed pixel test keeps the previous deeper match but
										// still descends into this window's children.
										if (btn_graphic==null || test_ok)
										{
											xpass=x-xoff;
											ypass=y-yoff;
											found_wnd=item.wnd;
										}

										item=item.child;
									}
								}
								else found_wnd=mouse_cap_wnd;

								if (found_wnd!=null && found_wnd.ev_callback!=null)
								{
									found_wnd.ev_callback(this,type,xpass,ypass,null);
									// MOUSE_ENTER is sent after the event itself, and MOUSE_LEAVE
									// to the old window after both.
									if (found_wnd!=last_ev_wnd) found_wnd.ev_callback(this,ui_window_t.event_e.MOUSE_ENTER,xpass,ypass,null);
								}

								// send "mouse leave" event if found window is different
								if (found_wnd!=last_ev_wnd && last_ev_wnd!=null && last_ev_wnd.ev_callback!=null)
									last_ev_wnd.ev_callback(this,ui_window_t.event_e.MOUSE_LEAVE,xpass,ypass,null);
								
								last_ev_wnd=found_wnd;
							}

	public	bool			set_mouse_capture(ui_window_t wnd)
							{
								// Capture is first come first served: a non-null window is ignored
								// while another holds capture; only null releases it.
								if (mouse_cap_wnd!=null && wnd==null) mouse_cap_wnd=null;
								if (mouse_cap_wnd==null && wnd!=null) mouse_cap_wnd=wnd;
								// Returns whether the window passed now holds capture; null gives
								// false, so unset_mouse_capture always returns true.
								return wnd!=null && mouse_cap_wnd==wnd;
							}

	public	bool			unset_mouse_capture()
							{
								return !set_mouse_capture(null);
							}

	public ui_window_t		get_mouse_capture()
							{
								return mouse_cap_wnd;
							}

	public	void			focus_window(ui_window_t wnd)
							{
								if (wnd!=null) focus_wnd=wnd;
									else focus_wnd=tree.get_root_item().wnd;
							}

	// reorders z values among windows in the same level
	public	void			set_ontop_relative_to_level(ui_window_t wnd)
							{
								// Moves the item to the end of its sibling list, the top of z
								// order for draw and hit test; an item already last is left as it
								// is.
								ui_tree_item_t item=wnd.item;

								if (item.sibling!=null)
								{
									if (item.prev_sibling!=null)
									{
										item.prev_sibling.sibling=item.sibling;
										item.sibling.prev_sibling=item.prev_sibling;
									}
									else
									{
										// A first sibling with no prev_sibling is assumed to have
										// a parent; a root-level first item would throw here.
										item.parent.child=item.sibling;
										item.sibling.prev_sibling=null;
									}
									
									while (item.sibling!=null) item=item.sibling;

									item.sibling=wnd.item;
									wnd.item.prev_sibling=item;
									wnd.item.sibling=null;
								}
							}
}
