/*
 * Checks ui_system_t, ui_window_t and ui_tree_t directly, without ui: hit testing, mouse capture,
 * top-level order, tree insertion and a fire panel's drag handle. Each test gets a new instance
 * with a 100x100 root and three windows: a at (10,10) and b at (30,30), both 50x50 in their own
 * top-level subtrees, and c, a 10x10 child of b at offset (5,5), so at screen (35,35). Each window
 * logs its name and event position for left presses and moves, and press returns that log for one
 * press.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Xunit;

/// <summary>
/// The window manager's rules that the jobs rest on, on a 100x100 screen of their own.
/// </summary>
public class ui_rules
{
	private readonly List<string> events = new List<string>();
	private readonly ui_window_t root, a, b, c;
	private readonly ui_system_t sys;

	public ui_rules()
	{
		root = window("root", 0, 0, 100, 100);
		sys = new ui_system_t(root);
		a = window("a", 10, 10, 50, 50);
		b = window("b", 30, 30, 50, 50);
		c = window("c", 5, 5, 10, 10);
		ui_tree_t tree = new ui_tree_t();
		tree.insert_window(b, ui_tree_t.node_e.SELF);
		// c is placed relative to b, so it covers screen 35 to 45 on both axes.
		tree.insert_window(c, ui_tree_t.node_e.CHILD);
		sys.add_toplevel_subtree(single(a));
		// b's subtree comes after a's, so b lies above a where they overlap.
		sys.add_toplevel_subtree(tree.get_root_item());
	}

	private ui_window_t window(string name, int x, int y, int w, int h)
	{
		ui_window_t wnd = new ui_window_t();
		wnd.move(x, y);
		wnd.resize(w, h);
		wnd.ev_callback = (s, type, ex, ey, k) => {
			// Only presses and moves are logged, with the position the window is handed.
			if (type == ui_window_t.event_e.LMOUSE_DOWN || type == ui_window_t.event_e.MOUSE_MOVE) events.Add(name + " " + ex + " " + ey);
		};
		return wnd;
	}

	private static ui_tree_item_t single(ui_window_t wnd)
	{
		ui_tree_t tree = new ui_tree_t();
		tree.insert_window(wnd, ui_tree_t.node_e.SELF);
		return tree.get_root_item();
	}

	private string press(int x, int y)
	{
		events.Clear();
		sys.process_mouse_input(x, y, ui_window_t.event_e.LMOUSE_DOWN);
		return string.Join(",", events);
	}

	[Fact]
	public void hit_test_picks_the_topmost_deepest_window_and_passes_transparent_pixels()
	{
		// (40,40) is inside c at (5,5); (32,32) is in b but outside c; (15,15) is only in a;
		// (95,95) is in no child, so root gets it unchanged.
		Assert.Equal("c 5 5", press(40, 40));
		Assert.Equal("b 2 2", press(32, 32));
		Assert.Equal("a 5 5", press(15, 15));
		Assert.Equal("root 95 95", press(95, 95));

		sprite_t spr = new sprite_t(new Device(), 50, 50);
		int[] pixels = (int[])spr.sprite_pict.LockRectangle(typeof(int), 0, LockFlags.ReadOnly, 2500);
		// The stub's lock hands out the texture's own array, so this write stays: only the pixel
		// at column 3, row 1 is set, all others stay zero.
		pixels[3 + 50 * 1] = unchecked((int)0xFF0000FF);
		b.add_graphic(spr);
		b.enable_pixel_test(true);
		Assert.Equal("b 3 1", press(33, 31));
		// b's local (1,3) is a zero pixel, so the press passes through b; the test expects root,
		// not a, to get it.
		Assert.Equal("root 31 33", press(31, 33));
		Assert.Equal("c 5 5", press(40, 40));
		b.hide(true);
		// With b hidden, (32,32) falls to a at local (22,22).
		Assert.Equal("a 22 22", press(32, 32));
		graphic_t child_graphic = new graphic_t();
		c.add_graphic(child_graphic);
		sys.render();
		// c's graphic is not drawn while its parent b is hidden.
		Assert.Equal(0, child_graphic.draws);
	}

	private class graphic_t : ui_graphic_t
	{
		public int draws;
		/// <summary>
		/// Counts draws and accepts every pixel, so it only records whether render reached it.
		/// </summary>
		public void draw(int x, int y) { draws++; }
		public void highlight(bool onoff) { }
		public bool test_pixel(int x, int y) { return true; }
	}

	[Fact]
	public void mouse_capture_is_first_come_and_only_its_holder_releases_it()
	{
		Assert.True(b.capture_mouse(sys));
		Assert.False(a.capture_mouse(sys));
		// While b holds the capture, a press outside b still goes to b, with the position 95 95
		// unchanged.
		Assert.Equal("b 95 95", press(95, 95));
		// Only the holder can release; a's attempt fails and b's capture stays.
		Assert.False(a.stop_capture_mouse(sys));
		Assert.True(b.stop_capture_mouse(sys));
		Assert.Equal("root 95 95", press(95, 95));
	}

	[Fact]
	public void appended_subtrees_follow_the_first_and_ontop_moves_a_window_last()
	{
		ui_window_t d = window("d", 20, 20, 20, 20);
		sys.add_toplevel_subtree(single(d));
		ui_tree_item_t first = root.item.child;
		Assert.Same(a, first.wnd);
		// d goes in right after the first subtree, not at the end: the order is a, d, b.
		Assert.Same(d, first.sibling.wnd);
		Assert.Same(b, first.sibling.sibling.wnd);
		// b, the last child, is topmost and wins over d at (32,32).
		Assert.Equal("b 2 2", press(32, 32));

		sys.set_ontop_relative_to_level(a);
		Assert.Same(d, root.item.child.wnd);
		Assert.Same(b, a.item.prev_sibling.wnd);
		Assert.Null(a.item.sibling);
		// a moves to the end of its level and is now above b.
		Assert.Equal("a 22 22", press(32, 32));
	}

	[Fact]
	public void inserted_windows_are_linked_both_ways()
	{
		ui_tree_t tree = new ui_tree_t();
		ui_window_t[] w = new ui_window_t[11];
		for (int i = 0; i < w.Length; i++) w[i] = window("", i, 0, 1, 1);
		tree.insert_window(w[0], ui_tree_t.node_e.SELF);
		tree.insert_window(w[1], ui_tree_t.node_e.CHILD);
		tree.insert_window(w[2], ui_tree_t.node_e.CHILD);
		tree.goto_item(ui_tree_t.node_e.PARENT);
		tree.insert_window(w[3], ui_tree_t.node_e.NEXT_SIBLING);
		tree.goto_item(ui_tree_t.node_e.PREV_SIBLING);
		tree.insert_window(w[4], ui_tree_t.node_e.NEXT_SIBLING);
		tree.insert_window(w[5], ui_tree_t.node_e.SELF);
		tree.goto_item(ui_tree_t.node_e.PREV_SIBLING);
		tree.insert_window(w[6], ui_tree_t.node_e.SELF);
		// Each insert moves the cursor to the new window. SELF on an existing node swaps its
		// window and keeps its children, so 6 takes 1's place with child 2, and 5 takes 4's.
		Assert.Equal("0(6(2) 5 3)", walk(tree.get_root_item()));
		tree.insert_window(w[7], ui_tree_t.node_e.PREV_SIBLING);
		tree.insert_window(w[8], ui_tree_t.node_e.NEXT_SIBLING);
		tree.insert_window(w[9], ui_tree_t.node_e.PREV_SIBLING);
		tree.goto_item(ui_tree_t.node_e.PARENT);
		tree.insert_window(w[10], ui_tree_t.node_e.CHILD);
		// 7 goes before 6, 8 after 7, 9 before 8. CHILD at 0 puts 10 between 0 and its former
		// children, which become 10's.
		Assert.Equal("0(10(7 9 8 6(2) 5 3))", walk(tree.get_root_item()));
	}

	// Lists the tree by window x, children in brackets, failing where a back link does not match.
	private static string walk(ui_tree_item_t item)
	{
		List<string> children = new List<string>();
		for (ui_tree_item_t c = item.child, prev = null; c != null; prev = c, c = c.sibling)
		{
			Assert.Same(item, c.parent);
			Assert.Same(prev, c.prev_sibling);
			children.Add(walk(c));
		}
		string x = item.wnd.get_x_position().ToString();
		return children.Count == 0 ? x : x + "(" + string.Join(" ", children) + ")";
	}

	[Fact]
	public void fire_panel_move_handle_toggles_dragging()
	{
		Device dev = new Device();
		ui_widget_firepanel_t panel = new ui_widget_firepanel_t(0, 60, 40, 40, new sprite_t(dev, 50, 50),
			new sprite_t(dev, 128, 64), -1, -1, -1);
		sys.add_toplevel_subtree(panel.get_root_item());
		ui_window_t panel_wnd = panel.get_root_item().wnd;
		// The panel lies at (0,60), 40x40; this press at local (20,20) starts dragging, and the
		// moves shift the panel by (+10,+5).
		press(20, 80);
		sys.process_mouse_input(20, 80, ui_window_t.event_e.MOUSE_MOVE);
		sys.process_mouse_input(30, 85, ui_window_t.event_e.MOUSE_MOVE);
		Assert.Equal(10, panel_wnd.get_x_position());
		Assert.Equal(65, panel_wnd.get_y_position());
		// The press raised the panel to the top: it is the last of root's three children, though
		// it was inserted after the first.
		Assert.Same(panel_wnd, root.item.child.sibling.sibling.wnd);
		// A second press ends dragging: later moves leave the panel in place and no window holds
		// the capture.
		press(30, 85);
		sys.process_mouse_input(50, 95, ui_window_t.event_e.MOUSE_MOVE);
		Assert.Equal(10, panel_wnd.get_x_position());
		Assert.Null(sys.get_mouse_capture());
	}
}
