// Hosts the UI in a 1024x768 window as the host game would: a stand-in device, the form's input
// handed to ui, ui.render() on a timer, and every notify event printed on one line. Start it from
// the repository root, where textures/ui/ lies.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;

class example_form : Form
{
	private readonly Timer render_timer = new Timer();

	public example_form()
	{
		Text = "libssbui example";
		StartPosition = FormStartPosition.Manual;
		Location = new Point(0, 0);
		ClientSize = new Size(1024, 768);
		ui.init(new Device(), ClientSize.Width, ClientSize.Height, notify, null);

		MouseMove += (s, e) => ui.process_mouse_input(e.X, e.Y, ui_window_t.event_e.MOUSE_MOVE);
		MouseDown += (s, e) => mouse_button(e, ui_window_t.event_e.LMOUSE_DOWN, ui_window_t.event_e.RMOUSE_DOWN, ui_window_t.event_e.MMOUSE_DOWN);
		MouseUp += (s, e) => mouse_button(e, ui_window_t.event_e.LMOUSE_UP, ui_window_t.event_e.RMOUSE_UP, ui_window_t.event_e.MMOUSE_UP);
		KeyDown += (s, e) => ui.process_key_input(e, ui_window_t.event_e.KEY_DOWN);
		KeyUp += (s, e) => ui.process_key_input(e, ui_window_t.event_e.KEY_UP);
		Resize += (s, e) => ui.resize(ClientSize.Width, ClientSize.Height);

		render_timer.Interval = 33;
		render_timer.Tick += (s, e) => ui.render();
		render_timer.Start();
	}

	private static void mouse_button(MouseEventArgs e, ui_window_t.event_e left, ui_window_t.event_e right, ui_window_t.event_e middle)
	{
		if (e.Button == MouseButtons.Left) ui.process_mouse_input(e.X, e.Y, left);
		else if (e.Button == MouseButtons.Right) ui.process_mouse_input(e.X, e.Y, right);
		else if (e.Button == MouseButtons.Middle) ui.process_mouse_input(e.X, e.Y, middle);
	}

	private ui.cursor_e notify(int x, int y, int width, int height, ui.game_event game_ev, ui.Command cmd)
	{
		Console.WriteLine("{0} {1} {2} {3} {4} {5}", game_ev, cmd, x, y, width, height);
		if (game_ev == ui.game_event.QUIT) Close();
		return ui.cursor_e.NOCHANGE;
	}

	[STAThread]
	static void Main()
	{
		Application.Run(new example_form());
	}
}
