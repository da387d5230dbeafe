/*
 * Drives the static ui class through the calls the host makes (process_mouse_input,
 * process_key_input, render and the console functions) and checks the notify events each step
 * produces. Each notify call is kept as one string of event, command, x, y, width and height, so
 * "START None 0 0 0 0" is a START event with no command and zero geometry. ui is static, so the
 * constructor resets its private flags by reflection and calls init again, and the assembly
 * attribute runs tests one at a time so no two drive ui at once. The console window's texts are
 * reached through ui's private field con.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, driven through ui as the host game drives it, on a 1024x768 screen.
/// </summary>
public class ui_jobs
{
	/// <summary>
	/// Every notify since the last clear, oldest first; the helpers clear it before each input so a
	/// result holds only that input's events.
	/// </summary>
	private readonly List<string> events = new List<string>();

	public ui_jobs()
	{
		// Makes relative paths resolve against the folder holding the test assembly, whatever
		// folder the runner starts in.
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		// ui keeps its game flags across init; every test starts from the start menu.
		foreach (string flag in new[] { "game_started", "game_paused", "watching_credits" })
			typeof(ui).GetField(flag, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		ui.init(new Device(), 1024, 768, notify, null);
		ui.render();
	}

	private ui.cursor_e notify(int x, int y, int width, int height, ui.game_event ev, ui.Command cmd)
	{
		// string.Join over the six values gives, for example, "PAUSE None 0 0 0 0" for a pause
		// with no command.
		events.Add(string.Join(" ", ev, cmd, x, y, width, height));
		return ui.cursor_e.NOCHANGE;
	}

	private List<string> mouse(int x, int y, ui_window_t.event_e type)
	{
		events.Clear();
		ui.process_mouse_input(x, y, type);
		// A copy, so the next helper's Clear does not empty the list already returned.
		return new List<string>(events);
	}

	private string click(int x, int y)
	{
		// Events from the press are dropped; only the release's last event, or "" when it gives
		// none, is returned.
		mouse(x, y, ui_window_t.event_e.LMOUSE_DOWN);
		List<string> got = mouse(x, y, ui_window_t.event_e.LMOUSE_UP);
		ui.render();
		return got.Count > 0 ? got[got.Count - 1] : "";
	}

	/// <summary>
	/// KEY_UP by default, which is what Escape is tested with; typing and the console toggle use
	/// KEY_DOWN.
	/// </summary>
	private string key(Keys k, ui_window_t.event_e type = ui_window_t.event_e.KEY_UP)
	{
		events.Clear();
		ui.process_key_input(new KeyEventArgs(k), type);
		return events.Count > 0 ? events[events.Count - 1] : "";
	}

	private void type_line(string line)
	{
		foreach (char c in line)
		{
			// Letters go unshifted as Keys.A plus their offset ('e' gives Keys.E) and digits as
			// Keys.D0 plus their value. '_' is sent as Shift+OemMinus and '=' as Shift+D0, which
			// the console must read as '=' for the set lines below to parse. Any other character
			// maps to a wrong key.
			Keys k = c == ' ' ? Keys.Space : c == '_' ? Keys.OemMinus | Keys.Shift : c == '=' ? Keys.D0 | Keys.Shift
				: c == ',' ? Keys.Oemcomma : char.IsDigit(c) ? Keys.D0 + (c - '0') : Keys.A + (char.ToUpper(c) - 'A');
			key(k, ui_window_t.event_e.KEY_DOWN);
		}
		key(Keys.Return, ui_window_t.event_e.KEY_DOWN);
	}

	private static ui_window_t console_window()
	{
		object con = typeof(ui).GetField("con", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// The console's root window holds two text entries: index 0 is the scrollback and index 1
		// the input line with its prompt.
		return ((ui_console_t)con).get_root_item().wnd;
	}

	private static string console_output()
	{
		return ((ui_window_t.txt_entry_t)console_window().get_texts()[0]).text;
	}

	/// <summary>
	/// Screen points on the 1024x768 menu: buttons are centred at x 512; the second button starts
	/// or resumes, the lowest quits from the start menu and stops a running game.
	/// </summary>
	private const int menu_x = 512, second_button_y = 264, credits_button_y = 408, lowest_button_y = 544;

	private void start_game()
	{
		Assert.Equal("START None 0 0 0 0", click(menu_x, second_button_y));
	}

	[Fact]
	public void join_button_starts_the_game()
	{
		start_game();
		// A minimap texture is there only while a game runs; the pause test sees it go null and
		// come back.
		Assert.NotNull(ui.get_minimap_texture());
	}

	[Fact]
	public void exit_button_quits()
	{
		Assert.Equal("QUIT None 0 0 0 0", click(menu_x, lowest_button_y));
	}

	[Fact]
	public void credits_cover_the_menu_until_escape()
	{
		// While credits are shown, the lowest button gives no event; an Escape release closes them
		// and the same click then quits.
		click(menu_x, credits_button_y);
		Assert.Equal("", click(menu_x, lowest_button_y));
		key(Keys.Escape);
		Assert.Equal("QUIT None 0 0 0 0", click(menu_x, lowest_button_y));

		// Names are right-aligned; in a window away from the origin they stay at its right edge.
		ui_window_t wnd = new ui_window_t();
		wnd.move(100, 50);
		wnd.resize(400, 100);
		new ui_tree_t().insert_window(wnd, ui_tree_t.node_e.SELF);
		System.Drawing.Rectangle r = ui.get_text_rectangle(wnd, 0, ui.text_align_e.RIGHT, ui.font_style_e.REGULAR,
			ui.font_size_e.LARGE, 0, 0, "Jamie Doe", System.Drawing.Color.White);
		// The window's left edge 100 plus its width 400 gives the right edge 500 the text must end
		// at.
		Assert.Equal(500, r.Right);
	}

	[Fact]
	public void drag_selects_a_normalised_rectangle()
	{
		start_game();
		mouse(100, 100, ui_window_t.event_e.LMOUSE_DOWN);
		mouse(300, 250, ui_window_t.event_e.MOUSE_MOVE);
		// Dragging from (100,100) to (300,250) gives the top-left corner and a size of 200x150;
		// the reverse drag below gives the same, so the rectangle is normalised.
		Assert.Equal("LMOUSE_CLICK Auto_Decide 100 100 200 150", mouse(300, 250, ui_window_t.event_e.LMOUSE_UP)[0]);
		mouse(300, 250, ui_window_t.event_e.LMOUSE_DOWN);
		mouse(100, 100, ui_window_t.event_e.MOUSE_MOVE);
		Assert.Equal("LMOUSE_CLICK Auto_Decide 100 100 200 150", mouse(100, 100, ui_window_t.event_e.LMOUSE_UP)[0]);
		// A press and release at one point is a click with zero size, and a plain move reports its
		// position.
		Assert.Equal("LMOUSE_CLICK Auto_Decide 400 300 0 0", click(400, 300));
		Assert.Equal("MOUSE_MOVE Auto_Decide 500 300 0 0", mouse(500, 300, ui_window_t.event_e.MOUSE_MOVE)[0]);
	}

	[Fact]
	public void edges_scroll_and_the_field_stops_it()
	{
		start_game();
		foreach (var edge in new[] { Tuple.Create(12, 300, "SCROLL_LEFT"), Tuple.Create(1020, 300, "SCROLL_RIGHT"),
			Tuple.Create(350, 765, "SCROLL_DOWN"), Tuple.Create(500, 8, "SCROLL_UP") })
		{
			// The top edge lies under the bar, which hands its moves on to the root window.
			Assert.StartsWith(edge.Item3 + " ", mouse(edge.Item1, edge.Item2, ui_window_t.event_e.MOUSE_MOVE)[0]);
			// A second move within the band, one pixel lower, reports the scroll again, so each
			// move there gives the event, not only the first.
			Assert.StartsWith(edge.Item3 + " ", mouse(edge.Item1, edge.Item2 + 1, ui_window_t.event_e.MOUSE_MOVE)[0]);
			Assert.Equal("STOP_SCROLL None 0 0 0 0", mouse(500, 300, ui_window_t.event_e.MOUSE_MOVE)[0]);
		}
	}

	[Fact]
	public void minimap_reports_clicks_and_drags_with_m()
	{
		start_game();
		// The reply is in minimap coordinates: (143,623) gives (100,100), so the minimap's origin
		// lies at (43,523).
		Assert.Equal("MINIMAP_CLICK None 100 100 0 0", mouse(143, 623, ui_window_t.event_e.LMOUSE_DOWN)[0]);
		mouse(143, 623, ui_window_t.event_e.LMOUSE_UP);
		mouse(20, 500, ui_window_t.event_e.LMOUSE_DOWN);
		// Holding M while dragging from (20,500) to (120,400) moves the minimap by (+100,-100), so
		// the same local point is then found at (243,523).
		key(Keys.M, ui_window_t.event_e.KEY_DOWN);
		mouse(20, 500, ui_window_t.event_e.MOUSE_MOVE);
		mouse(120, 400, ui_window_t.event_e.MOUSE_MOVE);
		mouse(120, 400, ui_window_t.event_e.LMOUSE_UP);
		key(Keys.M);
		Assert.Equal("MINIMAP_CLICK None 100 100 0 0", mouse(243, 523, ui_window_t.event_e.LMOUSE_DOWN)[0]);
	}

	[Fact]
	public void unit_control_buttons_give_commands()
	{
		start_game();
		// The unit control buttons lie 42 pixels apart on y 718; each gives a NONE event that
		// carries its command.
		Assert.Equal("NONE Info 0 0 0 0", click(578, 718));
		Assert.Equal("NONE Repair 0 0 0 0", click(620, 718));
		Assert.Equal("NONE Attack 0 0 0 0", click(662, 718));
	}

	[Fact]
	public void bar_zooms_pauses_resumes_and_aborts()
	{
		start_game();
		Assert.Equal("ZOOM_IN None 0 0 0 0", click(12, 12));
		Assert.Equal("ZOOM_OUT None 0 0 0 0", click(32, 12));
		// The pause button sits at the bar's right end; while paused, the menu's second button
		// resumes.
		Assert.Equal("PAUSE None 0 0 0 0", click(990, 12));
		Assert.Null(ui.get_minimap_texture());
		Assert.Equal("RESUME None 0 0 0 0", click(menu_x, second_button_y));
		Assert.NotNull(ui.get_minimap_texture());
		click(990, 12);
		// From the pause menu the lowest button stops the game, after which the same button on the
		// start menu quits.
		Assert.Equal("STOP None 0 0 0 0", click(menu_x, lowest_button_y));
		Assert.Equal("QUIT None 0 0 0 0", click(menu_x, lowest_button_y));
	}

	[Fact]
	public void escape_pauses_resumes_and_leaves_credits_for_the_pause_menu()
	{
		start_game();
		Assert.Equal("PAUSE None 0 0 0 0", key(Keys.Escape));
		Assert.Equal("RESUME None 0 0 0 0", key(Keys.Escape));
		key(Keys.Escape);
		click(menu_x, credits_button_y);
		// Escape closes credits opened from the pause menu without resuming, leaving the pause
		// menu up.
		Assert.Equal("", key(Keys.Escape));
		Assert.Equal("STOP None 0 0 0 0", click(menu_x, lowest_button_y));
	}

	[Fact]
	public void console_runs_typed_commands()
	{
		Assert.True(console_window().is_hidden());
		// The console starts hidden but already holds lines written during init.
		Assert.Contains("using SoundEngine stand-in", console_output());
		key(Keys.OemPipe, ui_window_t.event_e.KEY_DOWN);
		Assert.False(console_window().is_hidden());
		type_line("echo hello");
		// The input line is echoed after the "> " prompt, followed by the command's output.
		Assert.EndsWith("> echo hello\nhello\n", console_output());
		type_line("set music_volume=150");
		type_line("show music_volume");
		// 150 is stored as 100: both show and the sound engine's own getter report 100.
		Assert.EndsWith("\n100\n", console_output());
		Assert.Equal(100, typeof(ui).Assembly.GetType("SoundEngine").GetMethod("GetMusicVolume").Invoke(null, null));
		type_line("set music_volume=loud");
		// A value that fails to parse leaves the stored 100 unchanged, as the next show confirms.
		Assert.Contains("ERROR: Invalid value string!", console_output());
		type_line("show music_volume");
		Assert.EndsWith("\n100\n", console_output());
		type_line("frobnicate");
		Assert.Contains("ERROR: There is no command named ``frobnicate''.", console_output());
		// decl takes a name and a description separated by a comma; the variable exists but has no
		// value until set.
		type_line("decl colour,the colour");
		type_line("show colour");
		Assert.Contains("ERROR: Variable is declared but not set to a value.", console_output());
		type_line("hide");
		Assert.True(console_window().is_hidden());
		key(Keys.OemPipe, ui_window_t.event_e.KEY_DOWN);
		type_line("exit");
		Assert.Equal("QUIT None 0 0 0 0", events[events.Count - 1]);
	}

	[Fact]
	public void console_line_editing_keeps_the_prompt()
	{
		key(Keys.OemPipe, ui_window_t.event_e.KEY_DOWN);
		foreach (Keys k in new[] { Keys.E, Keys.Back, Keys.Back, Keys.Capital, Keys.A, Keys.D1 | Keys.Shift, Keys.Oemcomma })
			key(k, ui_window_t.event_e.KEY_DOWN);
		// The second Backspace finds the input empty and leaves the "> " prompt. Caps Lock makes
		// the next letter capital and Shift+1 gives '!'.
		Assert.Equal("> A!,", ((ui_window_t.txt_entry_t)console_window().get_texts()[1]).text);
		key(Keys.Return, ui_window_t.event_e.KEY_DOWN);
		Assert.EndsWith("``A!,''.\n", console_output());
		// Caps Lock again, so type_line's unshifted letters come out in lower case.
		key(Keys.Capital, ui_window_t.event_e.KEY_DOWN);
		type_line("set prompt_string");
		Assert.EndsWith("ERROR: Invalid argument!\n\nUsage: set <variable name>=<value string>\n", console_output());
		type_line("set prompt_string=ok");
		type_line("echo x");
		// The new prompt is printed as it stands, with no space before the echoed line.
		Assert.EndsWith("\nokecho x\nx\n", console_output());
	}

	[Fact]
	public void host_commands_and_prints_reach_the_console()
	{
		var greet = new[] { new ui_console_t.command_params_t("greet", "greet <name>", "Greets.",
			(arg, vars) => { ui.con_print_line("hello " + arg); return null; }) };
		// The test expects -1 from the first registration and 0 when the same command is added
		// again.
		Assert.Equal(-1, ui.add_commands_by_params(greet));
		Assert.Equal(0, ui.add_commands_by_params(greet));
		key(Keys.OemPipe, ui_window_t.event_e.KEY_DOWN);
		type_line("greet bob");
		// The handler gets the text after the command name, here "bob", and prints through
		// ui.con_print_line.
		Assert.EndsWith("hello bob\n", console_output());
		ui.con_print_line("from the host");
		Assert.EndsWith("from the host\n", console_output());

		// Host threads printing at once keep whole lines.
		Exception failed = null;
		// Two threads each print 3000 lines at once; any exception is kept and checked after Join,
		// and from the first "line " on, the output must be only whole "line N" lines.
		ThreadStart print = () => {
			try { for (int i = 0; i < 3000; i++) ui.con_print_line("line " + i); }
			catch (Exception e) { failed = e; }
		};
		Thread other = new Thread(print);
		other.Start();
		print();
		other.Join();
		Assert.Null(failed);
		Assert.Matches(@"^(line \d+\n)+$", console_output().Substring(console_output().IndexOf("line ")));
	}
}
