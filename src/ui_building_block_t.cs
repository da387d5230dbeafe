/*
 * Base for UI pieces that each own a window tree; subclasses create the window, insert it as the
 * tree root, and callers attach that root elsewhere.
 */
using System.Windows.Forms;

public abstract class ui_building_block_t
{
	public delegate void		ui_event_callback_t(ui_system_t ui_sys,object args);

	protected ui_window_t		wnd;
	protected ui_tree_t			tree;

	// ---------------- public members ----------------

	public				ui_building_block_t()
						{
							tree=new ui_tree_t();
						}

	public ui_tree_item_t	get_root_item()
							{
								return tree.get_root_item();
							}

	public void				move(int x,int y)
							{
								// -1 for either coordinate keeps the current value on that axis.
								wnd.move(x==-1?wnd.get_x_position():x,y==-1?wnd.get_y_position():y);
							}

	public int				get_width()
							{
								return wnd.get_width();
							}

	public int				get_height()
							{
								return wnd.get_height();
							}
}
