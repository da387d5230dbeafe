/// <summary>
/// Builds a window hierarchy as linked items with child, sibling, previous-sibling and parent
/// links, tracking a current item that inserts are made relative to and that moves to each newly
/// inserted item. The first insert must be SELF and fixes the root; goto_item steps the cursor back
/// up so later inserts or append_tree attach elsewhere. ui_system_t walks the result from
/// get_root_item for drawing and hit testing.
/// </summary>
public class ui_tree_t
{
	public enum node_e
	{
		SELF,
		PREV_SIBLING,
		NEXT_SIBLING,
		PARENT,
		CHILD
	}

	/// <summary>
	/// Cursor for insert_window, append_tree and goto_item; null until the first window is
	/// inserted.
	/// </summary>
	private				ui_tree_item_t cur_item;
						// root_item represents the item that is the root in regards to item
						// allocation - from a window managing point of view.
						// this value is nullified until the first window is inserted and will
						// remain unchanged untill deletion of this object.
	private				ui_tree_item_t root_item;

	public			ui_tree_t()
					{
						root_item=cur_item=null;
					}

	/// <summary>
	/// Attaches a prebuilt subtree under cur_item, which must be set. When children exist it goes
	/// right after the first child, e.g. children A,B become A,new,B, so it is drawn over A but
	/// under B.
	/// </summary>
	public void		append_tree(ui_tree_item_t root_item)
					{
						if (root_item==null) return;

						root_item.parent=cur_item;

						if (cur_item.child==null)
						{
							cur_item.child=root_item;
						}
						else
						{
							root_item.prev_sibling=cur_item.child;
							root_item.sibling=cur_item.child.sibling;

							if (cur_item.child.sibling!=null) cur_item.child.sibling.prev_sibling=root_item;
							
							cur_item.child.sibling=root_item;
						}
					}

	public	void	insert_window(ui_window_t wnd,node_e pos)
					{
						// refuse insertion relative to a window while the tree is still empty
						if (root_item==null && pos!=node_e.SELF) return;
	
						ui_tree_item_t item=new ui_tree_item_t();
						item.wnd=wnd;
						item.wnd.item=item;
						switch (pos)
						{
							case node_e.SELF:
								if (root_item==null)
								{
									
									item.parent=item.prev_sibling=item.sibling=item.child=null;
									root_item=item;
									cur_item=item;
								}
								else
								{											
									// SELF on a non-empty tree puts a new item in cur_item's
									// place, and the neighbours are pointed at it.
									item.child=cur_item.child;
									item.parent=cur_item.parent;
									item.prev_sibling=cur_item.prev_sibling;
									item.sibling=cur_item.sibling;
									if (item.parent!=null && item.parent.child==cur_item) item.parent.child=item;
									if (item.prev_sibling!=null) item.prev_sibling.sibling=item;
									if (item.sibling!=null) item.sibling.prev_sibling=item;
									// Children taken over from cur_item are repointed to the new
									// item.
									for (ui_tree_item_t c=item.child;c!=null;c=c.sibling) c.parent=item;
									if (cur_item.parent==null) root_item=item;
									cur_item=item;							
								}
								break;
							
							// The new item becomes cur_item's first child and takes its existing
							// children one level down: with children A,B, inserting N gives
							// cur->N->A,B.
							case node_e.CHILD:					
								item.parent=cur_item;
								item.sibling=null;
								item.prev_sibling=null;
								item.child=cur_item.child;
								for (ui_tree_item_t c=item.child;c!=null;c=c.sibling) c.parent=item;
								cur_item.child=item;
								cur_item=item;
								break;				

							case node_e.PREV_SIBLING:
								item.sibling=cur_item;
								item.prev_sibling=cur_item.prev_sibling;
								item.parent=cur_item.parent;
								item.child=null;
								if (cur_item.prev_sibling!=null) cur_item.prev_sibling.sibling=item;
								else if (cur_item.parent!=null) cur_item.parent.child=item;
								cur_item.prev_sibling=item;
								cur_item=item;							
								break;
							
							case node_e.NEXT_SIBLING:
								item.prev_sibling=cur_item;
								item.sibling=cur_item.sibling;
								item.parent=cur_item.parent;
								item.child=null;
								if (cur_item.sibling!=null) cur_item.sibling.prev_sibling=item;
								cur_item.sibling=item;
								cur_item=item;
								break;
						}				
					}

	/// <summary>
	/// Only SELF, PARENT and PREV_SIBLING are handled; other values, and moves with no target,
	/// return false and leave cur_item unchanged.
	/// </summary>
	public	bool	goto_item(node_e which)
					{
						bool ret=false;

						switch (which)
						{
							case node_e.SELF:	
								ret=true;
								break;
							
							case node_e.PARENT:	
								if (cur_item.parent!=null)
								{
									cur_item=cur_item.parent;
									ret=true;
								}
								break;
							
							case node_e.PREV_SIBLING:
								if (cur_item.prev_sibling!=null)
								{
									cur_item=cur_item.prev_sibling;
									ret=true;
								}
								break;
						}

						return ret;
					}

	public	ui_tree_item_t	get_root_item()
							{
								return root_item;
							}
}
