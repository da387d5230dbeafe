// interface to the window manager, provides window
// linking information (logical objects)
public class ui_tree_item_t
{
	// possibly shared pointers ----------------------
	public ui_tree_item_t			child;
	/// <summary>
	/// Links may be shared with other trees: append_tree links an existing subtree in place without
	/// copying.
	/// </summary>
	public ui_tree_item_t			sibling;
	public ui_tree_item_t			prev_sibling;
	public ui_tree_item_t			parent;
	public ui_window_t				wnd;
	// -----------------------------------------------
}
