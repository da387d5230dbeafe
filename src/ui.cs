/*
 * A static, non-instantiable UI layer over a Direct3D device. init loads cursors, button sounds
 * and fonts, then builds the root window, the console with its sound variables, and the main menu.
 * The host passes input in through process_mouse_input and process_key_input to ui_system_t.
 * Events that no window takes reach root_window_handler, which turns edge hovering into scroll
 * events, drags into a selection rectangle and clicks into LMOUSE_CLICK notifications, all sent
 * out through notify_app to the host's callback. Screens are swapped by reset_tree and a rebuild
 * of top-level subtrees, guided by the static flags game_started, game_paused and
 * watching_credits.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using Jalvaro.WPFC.Engine.GameLogic;
using System.Windows.Forms;
using Microsoft.DirectX;
using Direct3D = Microsoft.DirectX.Direct3D;

/// <summary>
/// All members are static and the constructor is private, so the class holds one global UI state.
/// Nearly every member uses dev, ui_sys, con or notify, which only init assigns, so init has to run
/// first.
/// </summary>
public sealed class ui{
	public enum font_family_e{
		ARIAL,
		TIMES
	}

	/// <summary>
	/// The ordinal of each size is the index into the three font arrays built by init_text_system:
	/// SMALL 0 is 8 pt, MEDIUM 1 is 14 pt and LARGE 2 is 24 pt.
	/// </summary>
	public enum font_size_e{
		SMALL,
		MEDIUM,
		LARGE
	}

	public enum font_style_e{
		REGULAR,
		ITALIC,
		BOLD
	}
	
	/// <summary>
	/// Interpreted by compute_output_rectangle. LEFT insets by the margin on all sides, RIGHT
	/// aligns the measured text to the right edge, and the CENTER variants center on both axes, on
	/// x only (CENTER_HORZ) or on y only (CENTER_VERT).
	/// </summary>
	public enum text_align_e{
		LEFT,
		RIGHT,
		CENTER,
		CENTER_HORZ,
		CENTER_VERT
	}
	
	/// <summary>
	/// Passed as game_ev to the host's notify_callback. The host learns of menu actions, scrolling,
	/// clicks, minimap clicks and zoom requests through this value.
	/// </summary>
	public enum game_event{
		NONE,
		START,
		PAUSE,
		RESUME,
		STOP,
		QUIT,
		LMOUSE_CLICK,
		RMOUSE_CLICK,
		MOUSE_MOVE,
		LMOUSE_DOWN,
		RMOUSE_DOWN,
		SCROLL_LEFT,
		SCROLL_DOWN,
		SCROLL_UP,
		SCROLL_RIGHT,
		STOP_SCROLL,
		MINIMAP_CLICK,
		ZOOM_IN,
		ZOOM_OUT
	}

	/// <summary>
	/// Passed with each notification. Auto_Decide is the only value for which notify_app applies
	/// the cursor the host returns.
	/// </summary>
	public enum Command{
		None,
		Auto_Decide,
		Reset,
		Stop,
		Move,
		Repair,
		Assist,
		Attack,
		AttackRegion,
		Info,
		AddToSelection,
		RemoveFromSelection,
		SelectFromSelection,
		ClearSelection
	}
	
	/// <summary>
	/// NOCHANGE has no case in set_mouse_cursor, and notify_app filters it out, so returning it
	/// from the host keeps the current cursor.
	/// </summary>
	public enum cursor_e{
		POINTER,
		ATTACK,
		REPAIR,
		INFO,
		SCROLL_LEFT,
		SCROLL_DOWN,
		SCROLL_UP,
		SCROLL_RIGHT,
		NOCHANGE
	}
	
	public const string VERSION_STRING = "libssbui v0.9.5 by Jamie Doe";
	
	/* Initializer function */

	public static void init(Direct3D.Device dev,
							int width,
							int height,
							notify_callback notify_app,
							IGameEngine game_engine){

		// The three noise ids preloaded below are shared by every menu button that
		// create_menu_tree builds.
		ui.dev = dev;
		ui.game_engine = game_engine;
		mouseover_noise_id = SoundEngine.PreloadNoise(SND_PATH + "noises/button_over.mp3");
		press_noise_id = SoundEngine.PreloadNoise(SND_PATH + "noises/button_down.mp3");
		rel_noise_id = SoundEngine.PreloadNoise(SND_PATH + "noises/button_up.mp3");
		ui.notify = notify_app;
		ui.width = width;
		ui.height = height;
		// A zero-sized rectangle, so the selection graphic that render draws each frame covers no
		// area until a drag starts in root_window_handler.
		sel_rect.X = sel_rect.Y = sel_rect.Width = sel_rect.Height = 0;
		// Resized and drawn by render every frame to match sel_rect. The second color has alpha
		// 102 out of 255, so that color is translucent.
		sel_graphic = new ui_geo_graphic_t(
                dev,
                ui_geo_graphic_t.symbol_e.NONE,
                0,
                0,
                0,
                0,
                Color.FromArgb(255,0,0,255).ToArgb(),
                Color.FromArgb(102,102,102,255).ToArgb());
        // Each cursor texture is loaded once and only its top surface level is kept.
        // set_mouse_cursor switches between these eight surfaces.
        normal_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/normal-gold.tga").GetSurfaceLevel(0);
        info_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/info-gold.tga").GetSurfaceLevel(0);
        attack_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/attack-red.tga").GetSurfaceLevel(0);
        repair_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/repair-grey.tga").GetSurfaceLevel(0);
        scrollleft_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/scrollleft-green.tga").GetSurfaceLevel(0);
        scrolldown_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/scrolldown-green.tga").GetSurfaceLevel(0);
        scrollup_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/scrollup-green.tga").GetSurfaceLevel(0);
        scrollright_cursor = Direct3D.TextureLoader.FromFile(dev,TEX_PATH + "cursor/scrollright-green.tga").GetSurfaceLevel(0);
        // Has to come after the surface loads above, because set_mouse_cursor hands one of those
        // surfaces to the device.
        set_mouse_cursor(cursor_e.POINTER);
        
        dev.ShowCursor(true);

		// Fonts have to exist before the console and menu windows below can draw any text.
		init_text_system();
		
		// The root window spans the whole screen. Events that no other window handles go to
		// root_window_handler.
		root_wnd = new ui_window_t();
		root_wnd.move(0,0);
		root_wnd.resize(width,height);
		root_wnd.ev_callback = new ui_window_t.event_callback(root_window_handler);
		ui_sys = new ui_system_t(root_wnd);

		// The console starts hidden. root_window_handler shows it and brings it to the top when an
		// OemPipe key-down reaches the root window.
		con = new ui_console_t(
			dev,
			ui_sys,
			width,
			height,
			Color.FromArgb(255,27,32,133).ToArgb(),
			Color.FromArgb(170,128,99,255).ToArgb());
		con.hide();
		
		// The exit command goes through quit_game, so it sends the same QUIT notification as the
		// menu's exit button.
		ui_console_t.command_params_t[] cmd_parms = {
			new ui_console_t.command_params_t(
				"exit",
				"exit",
				"Shutdown UI and send a QUIT game event to the application.",
				new ui_console_t.command_t.command_func_t(exit_cmd_func))
		};
		
		foreach(ui_console_t.command_params_t p in cmd_parms){
			ui_console_t.command_t c = new ui_console_t.command_t(p.name,p.usage,p.desc,p.cmd_func);
			con.add_command(c);
		}
		
		// Each variable starts from the SoundEngine's current value as a string, except
		// speech_volume (the int 50) and computer_voice (a fixed name). The set functions get the
		// raw text the user types.
		ui_console_t.variable_params_t[] var_parms = new ui_console_t.variable_params_t[8] {
			new ui_console_t.variable_params_t(
						"music_volume",
						"Defines the music volume (0..100).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_music_volume_var_func),
						SoundEngine.GetMusicVolume().ToString()),
			new ui_console_t.variable_params_t(
						"noises_volume",
						"Defines the noises volume (0..100).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_noises_volume_var_func),
						SoundEngine.GetNoisesVolume().ToString()),
			new ui_console_t.variable_params_t(
						"total_volume",
						"Defines the total volume (0..100).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_total_volume_var_func),
						SoundEngine.GetTotalVolume().ToString()),
			new ui_console_t.variable_params_t(
						"speech_volume",
						"Defines the speech volume (0..100).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_speech_volume_var_func),
						50),
			new ui_console_t.variable_params_t(
						"noise_transponation",
						"Randomly transponates tone of noises (True|False).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_noise_transponation_var_func),
						SoundEngine.GetNoiseTransponation().ToString()),
			new ui_console_t.variable_params_t(
						"noise_variation",
						"Randomly variates spectrum of noises (True|False).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_noise_variation_var_func),
						SoundEngine.GetNoiseVariation().ToString()),
			new ui_console_t.variable_params_t(
						"shuffle_tracks",
						"Randomly shuffle music tracks (True|False).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_shuffle_tracks_var_func),
						SoundEngine.GetShuffleMusicTracks().ToString()),
			new ui_console_t.variable_params_t(
						"computer_voice",
						"Computer speech character (Marike|Alex|Ben|David).",
						null,
						true,
						new ui_console_t.variable_t.set_func_t(set_computer_voice_var_func),
						"Mareike")
		};
		
		// Uses the same public helper the host uses for its own variables.
		add_variables_by_params(var_parms);

		// false selects the fresh-start layout: new game, join and exit buttons instead of resume
		// and abort.
		create_menu_tree(false);
	}

	/* Command and variable functions */

	private static string exit_cmd_func(
		string arg,
		System.Collections.IEnumerator con_vars
		){
		
		// Both parameters are ignored. quit_game ignores its arguments as well, so passing ui_sys
		// and null just fits the callback signature.
		quit_game(ui_sys,null);
		return null;
	}
	
	private static string set_music_volume_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Setter contract used by all the variable functions: return null once the value is taken,
		// or an error message when it is rejected, leaving var.data and the engine unchanged.
		int result;
		// Convert.ToInt32 throws on text that isn't a number and on values beyond the int range.
		// The bare catch turns both into the error message.
		try{
			result = Convert.ToInt32(str);
		}
		catch{
			return "Invalid value string!";
		}
		
		//make sure result is between 0 and 100
		result = result > 100 ? 100 : result;
		// Clamped to 0..100. For example, "150" becomes 100 and "-5" becomes 0 before reaching the
		// engine.
		result = result < 0 ? 0 : result;
		
		SoundEngine.SetMusicVolume(result);
		// Storing the clamped int, not the typed text, means the variable shows the value that was
		// actually applied.
		var.data = result;
		return null;
	}
	
	private static string set_noises_volume_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Same parse, clamp and store sequence as the music setter, applied to the noises volume.
		int result;
		try{
			result = Convert.ToInt32(str);
		}
		catch{
			return "Invalid value string!";
		}
		
		//make sure result is between 0 and 100
		result = result > 100 ? 100 : result;
		result = result < 0 ? 0 : result;
		
		SoundEngine.SetNoisesVolume(result);
		var.data = result;
		return null;
	}
	
	private static string set_total_volume_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Same parse, clamp and store sequence as the music setter, applied to the total volume.
		int result;
		try{
			result = Convert.ToInt32(str);
		}
		catch{
			return "Invalid value string!";
		}

		//make sure result is between 0 and 100
		result = result > 100 ? 100 : result;
		result = result < 0 ? 0 : result;
		
		SoundEngine.SetTotalVolume(result);
		var.data = result;
		return null;
	}
	
	private static string set_speech_volume_var_func(
		string str,
		ui_console_t.variable_t var){
		
		int result;
		try{
			result = Convert.ToInt32(str);
		}
		catch{
			return "Invalid value string!";
		}
		
		//make sure result is between 0 and 100
		result = result > 100 ? 100 : result;
		result = result < 0 ? 0 : result;
		
		// Here the clamped value is kept only in var.data. No SoundEngine call is made in this
		// function.
		var.data = result;
		return null;
	}
	
	private static string set_noise_transponation_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Lowercasing makes "True", "TRUE" and "true" equivalent. "1" and "0" are accepted as
		// well, and anything else, such as "yes", is rejected.
		str = str.ToLower();
		if(str == "true" || str == "1"){
			var.data = true;
			SoundEngine.SetNoiseTransponation((bool)var.data);
		}
		else if(str == "false" || str == "0"){
			var.data = false;
			SoundEngine.SetNoiseTransponation((bool)var.data);
		}
		else{
			return "Invalid value string!";
		}
		
		return null;
	}
	
	private static string set_noise_variation_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Same boolean parsing as the transposition setter, routed to the noise-variation switch.
		str = str.ToLower();
		if(str == "true" || str == "1"){
			var.data = true;
			SoundEngine.SetNoiseVariation((bool)var.data);
		}
		else if(str == "false" || str == "0"){
			var.data = false;
			SoundEngine.SetNoiseVariation((bool)var.data);
		}
		else{
			return "Invalid value string!";
		}
		
		return null;
	}
	
	private static string set_shuffle_tracks_var_func(
		string str,
		ui_console_t.variable_t var){
		
		// Same boolean parsing as the transposition setter, routed to music track shuffling.
		str = str.ToLower();
		if(str == "true" || str == "1"){
			var.data = true;
			SoundEngine.SetShuffleMusicTracks((bool)var.data);
		}
		else if(str == "false" || str == "0"){
			var.data = false;
			SoundEngine.SetShuffleMusicTracks((bool)var.data);
		}
		else{
			return "Invalid value string!";
		}
		
		return null;
	}
	
	private static string set_computer_voice_var_func(
		string str,
		ui_console_t.variable_t var){
		
		str = str.ToLower();
        // The lowercased input is compared with four names. The non-short-circuit '|' evaluates
        // every Equals. The result only chooses between the error message and null; var.data is
        // not written in this function.
        if (!(str.Equals("mareike") | str.Equals("alex") | str.Equals("ben")| str.Equals("david")))
        {
            return "Invalid value string!";
        }
		
		return null;
	}

	/* Sets a graphic for the mouse cursor. */

	private static void set_mouse_cursor(cursor_e cursor){
		// Each case halves the listed hotspot with integer division, for example POINTER 19,6
		// becomes 9,3 and SCROLL_RIGHT 63,31 becomes 31,15. The two icon spaces are 32 minus the
		// hotspot, so POINTER gives 23 to the right and 29 downward. root_window_handler adds
		// these spaces to its right and bottom scroll margins.
		switch(cursor){
		case cursor_e.POINTER:
			cur_cursor_hotspot_x = 19;
			cur_cursor_hotspot_y = 6;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,normal_cursor);
			break;
		case cursor_e.INFO:
			cur_cursor_hotspot_x = 32;
			cur_cursor_hotspot_y = 36;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,info_cursor);
			break;
		case cursor_e.ATTACK:
			cur_cursor_hotspot_x = 31;
			cur_cursor_hotspot_y = 31;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,attack_cursor);
			break;
		case cursor_e.REPAIR:
			cur_cursor_hotspot_x = 33;
			cur_cursor_hotspot_y = 31;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,repair_cursor);
			break;
		case cursor_e.SCROLL_LEFT:
			cur_cursor_hotspot_x = 0;
			cur_cursor_hotspot_y = 31;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,scrollleft_cursor);
			break;
		case cursor_e.SCROLL_DOWN:
			cur_cursor_hotspot_x = 31;
			cur_cursor_hotspot_y = 63;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,scrolldown_cursor);
			break;
		case cursor_e.SCROLL_UP:
			cur_cursor_hotspot_x = 31;
			cur_cursor_hotspot_y = 0;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,scrollup_cursor);
			break;
		case cursor_e.SCROLL_RIGHT:
			cur_cursor_hotspot_x = 63;
			cur_cursor_hotspot_y = 31;
			cur_cursor_hotspot_x /= 2;
			cur_cursor_hotspot_y /= 2;
			right_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_x;
			down_mouse_icon_space = mouse_cursor_width - cur_cursor_hotspot_y;
			dev.SetCursorProperties(cur_cursor_hotspot_x,cur_cursor_hotspot_y,scrollright_cursor);
			break;
		}
		// For NOCHANGE, or any value without a case, only this line runs, and the hotspot, spaces
		// and surface stay as they were.
		dev.ShowCursor(true);
	}

	/* Creates the main menu. */

	private static void create_menu_tree(bool game_is_running_in_bg){
		ui_tree_t t;
		ui_window_t logo_wnd;

		ui_button_t new_game_button = null;
		ui_button_t join_game_button = null;
		ui_button_t resume_game_button = null;
		ui_button_t exit_button = null;
		ui_button_t abort_button = null;

		sprite_t spr;

		// Buttons are 256x64 and centered horizontally. With a height of 768, the rows start at y
		// 160 (new game), 232 (join or resume), 304 (options), 376 (credits) and 512 (exit or
		// abort).
		if(!game_is_running_in_bg){
			spr = new sprite_t(
					dev,
					TEX_PATH + "mainmenu/erstellen-mainmenu_item2-blue.tga",
					256,
					64);
			new_game_button = new ui_button_t(
					width / 2 - 128,
					height / 2 - 32 - 192,
					256,
					64,
					ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
					spr,
					press_noise_id,
					rel_noise_id,
					mouseover_noise_id,
					null);
			new_game_button.get_root_item().wnd.enable_pixel_test(true);
			
			spr = new sprite_t(
					dev,
					TEX_PATH + "mainmenu/teilnehmen-mainmenu_item2-blue.tga",
					256,
					64);
			join_game_button = new ui_button_t(
					width / 2 - 128,
					height / 2 - 32 - 128 + 8,
					256,
					64,
					ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
					spr,
					press_noise_id,
					rel_noise_id,
					mouseover_noise_id,
					new ui_building_block_t.ui_event_callback_t(start_game));
			join_game_button.get_root_item().wnd.enable_pixel_test(true);
		}
		else{
			// Uses start_game as well, but game_started is already true here, so the host receives
			// RESUME rather than START.
			spr = new sprite_t(dev,TEX_PATH + "mainmenu/weiterspielen-mainmenu_item2-blue.tga",256,64);
			resume_game_button = new ui_button_t(
					width/2 - 128,
					height/2 - 32 - 128 + 8,
					256,
					64,
					ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
					spr,
					press_noise_id,
					rel_noise_id,
					mouseover_noise_id,
					new ui_building_block_t.ui_event_callback_t(start_game));
			resume_game_button.get_root_item().wnd.enable_pixel_test(true);
		}

		spr = new sprite_t(dev,TEX_PATH + "mainmenu/optionen-mainmenu_item2-blue.tga",256,64);
		ui_button_t options_button = new ui_button_t(
				width/2 - 128,
				height/2 - 32 - 64 + 16,
				256,
				64,
				ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
				spr,
				press_noise_id,
				rel_noise_id,
				mouseover_noise_id,
				null);
		options_button.get_root_item().wnd.enable_pixel_test(true);
		
		spr = new sprite_t(dev,TEX_PATH + "mainmenu/abspann-mainmenu_item2-blue.tga",256,64);
		ui_button_t credits_button = new ui_button_t(
				width/2 - 128,
				height/2 - 32 + 24,
				256,
				64,
				ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
				spr,
				press_noise_id,
				rel_noise_id,
				mouseover_noise_id,
				new ui_building_block_t.ui_event_callback_t(show_credits));
		credits_button.get_root_item().wnd.enable_pixel_test(true);

		if(!game_is_running_in_bg){
			spr = new sprite_t(
					dev,
					TEX_PATH + "mainmenu/beenden-mainmenu_item2-blue.tga",
					256,64);
			exit_button = new ui_button_t(
					width / 2 - 128,
					height / 2 - 32 + 128 + 32,
					256,
					64,
					ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
					spr,
					press_noise_id,
					rel_noise_id,
					mouseover_noise_id,
					new ui_building_block_t.ui_event_callback_t(quit_game));
			exit_button.get_root_item().wnd.enable_pixel_test(true);
		}
		else{
			spr = new sprite_t(
					dev,
					TEX_PATH + "mainmenu/aufgeben-mainmenu_item2-blue.tga",
					256,
					64);
			// In the paused variant, the bottom slot is taken by abort_game, which stops the game
			// instead of quitting the application.
			abort_button = new ui_button_t(
					width / 2 - 128,
					height / 2 - 32 + 128 + 32,
					256,
					64,
					ui_button_t.BEHAVE_ANIMOVER|ui_button_t.BEHAVE_MAKESOUND,
					spr,
					press_noise_id,
					rel_noise_id,
					mouseover_noise_id,
					new ui_building_block_t.ui_event_callback_t(abort_game));
			abort_button.get_root_item().wnd.enable_pixel_test(true);
		}

		// A square of minimap_tex_size (256) pinned to the top-right corner. It has no event
		// callback.
		logo_wnd = new ui_window_t();
		logo_wnd.move(width - minimap_tex_size,0);
		logo_wnd.resize(minimap_tex_size,minimap_tex_size);
		logo_wnd.ev_callback = null;
		
		spr = new sprite_t(dev,TEX_PATH + "mainmenu/ssb3.tga");
		logo_wnd.add_graphic(spr);

		t = new ui_tree_t();
		t.insert_window(logo_wnd,ui_tree_t.node_e.SELF);

		// Every screen builder adds the console subtree again after a reset_tree call, so the
		// console can be opened on the menu, credits and in-game screens.
		ui_sys.add_toplevel_subtree(t.get_root_item());
		ui_sys.add_toplevel_subtree(con.get_root_item());
		
		// These branches repeat the game_is_running_in_bg tests above. Each button added here was
		// created by the matching branch, so none of them is null.
		if(!game_is_running_in_bg){
			ui_sys.add_toplevel_subtree(new_game_button.get_root_item());
			ui_sys.add_toplevel_subtree(join_game_button.get_root_item());
		}
		else{
			ui_sys.add_toplevel_subtree(resume_game_button.get_root_item());
		}
		
		ui_sys.add_toplevel_subtree(options_button.get_root_item());
		ui_sys.add_toplevel_subtree(credits_button.get_root_item());
		
		if(!game_is_running_in_bg){
			ui_sys.add_toplevel_subtree(exit_button.get_root_item());
		}
		else{
			ui_sys.add_toplevel_subtree(abort_button.get_root_item());
		}
		
		SoundEngine.StartMusic(EMusicAffiliation.Menu);
	}

	/* Creates some text lines for a credit label. */

	private static void add_credit_text(ui_window_t wnd,int pos,string category,string name){
		int empty_space_between_lines = pos > 0 ? 64 : 0;
		wnd.add_text(
				0,
				text_align_e.LEFT,
				font_style_e.BOLD,
				font_size_e.LARGE,
				64,
				64 * (pos + 1) + empty_space_between_lines * pos,
				category,
				Color.Blue);
		// Right-aligned with x 64 and margin 0, so the name's right edge is inset 64 px from the
		// window's right edge. That mirrors the left inset of the category line.
		wnd.add_text(
				0,
				text_align_e.RIGHT,
				font_style_e.REGULAR,
				font_size_e.LARGE,
				64,
				64 * (pos + 1) + 48 + empty_space_between_lines * pos,
				name,
				Color.CornflowerBlue);
	}

	/* Creates the credit text window. */

	private static void create_credits_tree(){

		ui_window_t credits_wnd = new ui_window_t();
		credits_wnd.move(0,0);
		credits_wnd.resize(width,height);
		credits_wnd.ev_callback = null;
		
		// Lower pos values sit higher on screen, so the last call here produces the top entry.
		add_credit_text(credits_wnd,3,"UI-Modul Entwicklung und Artwork","Jamie Doe");
		add_credit_text(credits_wnd,2,"Sound-Modul Entwicklung und Musik","Robin Roe");
		add_credit_text(credits_wnd,1,"Raumschiff Entwurf und Modellierung","Casey Poe");
		add_credit_text(credits_wnd,0,"Grafik-, Netzwerk- und Spiellogik-Modul Entwickling","Morgan Lee");
		
		ui_tree_t t = new ui_tree_t();
		t.insert_window(credits_wnd,ui_tree_t.node_e.SELF);
		
		ui_sys.add_toplevel_subtree(t.get_root_item());
		ui_sys.add_toplevel_subtree(con.get_root_item());
		
		SoundEngine.StartMusic(EMusicAffiliation.Credits);
	}

	/* Resize the root window. */

	public static void resize(int width,int height){
		// Only the root window follows the new size. The static width and height used for menu
		// layout and the scroll edges keep the values from init.
		if(root_wnd != null){
			root_wnd.resize(width, height);
		}
	}

	/* Informs the UI about every mouse move and button click etc. */

	public static void process_mouse_input(int x,int y,ui_window_t.event_e type){
		if(ui_sys != null){
			ui_sys.process_mouse_input(x,y,type);
		}
	}

	/* Informs the UI about every pressed key etc. */

	public static void process_key_input(KeyEventArgs k,ui_window_t.event_e type){
		if(ui_sys != null){
			// Escape is acted on at KEY_UP, before normal dispatch. Running game: pause and show
			// the menu. Paused while viewing credits: back to the paused menu. Paused: resume. Not
			// started while viewing credits: back to the main menu. The credits test has to come
			// before the plain paused test, or Escape from the credits would resume the game.
			if(type == ui_window_t.event_e.KEY_UP){
				
				switch(k.KeyCode){
				case Keys.Escape:
					if(game_started && !game_paused){
						return_to_menu(ui_sys,null);
					}
					else
					if(game_started && game_paused && watching_credits){
						ui.ui_sys.reset_tree();
						create_menu_tree(true);
						watching_credits = false;
					}
					else
					if(game_started && game_paused){
						start_game(ui_sys,null);
					}
					else
					if(!game_started && watching_credits){
						ui.ui_sys.reset_tree();
						create_menu_tree(false);
						watching_credits = false;
					}
					break;
				}
			}
			
			// Every key event, Escape included, is still passed to ui_sys after the handling
			// above.
			ui_sys.process_key_input(k,type);
		}
	}

	/* Returns the minimap texture if present, else return null. */

	public static Direct3D.Texture get_minimap_texture(){
		// minimap is null before the first game start and again after return_to_menu clears it, so
		// callers have to handle null.
		return minimap == null ? null : minimap.get_map_texture();
	}

	/* Allows printing to the console. */

	public static void con_print(string text){
		// There is no null check here, unlike the input entry points. init has to have created con
		// before this is called.
		con.print(text);
	}

	/* Allows printing line to the console. */

	public static void con_print_line(string text){
		con.print_line(text);
	}

	/* Register commands at the console. */

	public static int add_commands_by_params(ui_console_t.command_params_t[] cmd_parms){
		// Passes through whatever int the console returns.
		return con.add_commands_by_params(cmd_parms);
	}

	/* Register variables at the console. */

	public static int add_variables_by_params(ui_console_t.variable_params_t[] var_parms){
		return con.add_variables_by_params(var_parms);
	}

	/* Renders the current UI state. Must be called after beginScene() and before endScene(). */

	public static void render(){
		// The UI tree is drawn first and the selection graphic after it, so a drag rectangle shows
		// on top of the windows.
		ui_sys.render();
		sel_graphic.resize(sel_rect.X,sel_rect.Y,sel_rect.Width,sel_rect.Height);
		sel_graphic.draw(sel_rect.X,sel_rect.Y);
		dev.ShowCursor(true);
	}

	/* Selects a font pointer depending on given style and        */
	/* size. Returns null if something goes wrong (most of the    */
	/* time because some unknown style and/or size was specified. */

	private static Direct3D.Font select_font(font_style_e style,font_size_e size){
		Direct3D.Font f = null;
		
		// The style picks the array and the size's ordinal picks the slot. null comes back only
		// for a style outside these three cases.
		switch(style){
		case font_style_e.REGULAR:
			f = font[(int)size];
			break;
		case font_style_e.BOLD:
			f = bf_font[(int)size];
			break;
		case font_style_e.ITALIC:
			f = it_font[(int)size];
			break;
		default:
			break;
		}
		
		return f;
	}

	/* Small helper function for computing output rectangle. */

	private static void compute_output_rectangle(
			ui_window_t wnd,
			int margin,
			text_align_e align,
			Direct3D.Font font,
			int x,
			int y,
			string text,
			Direct3D.DrawTextFormat draw_fmt,
			Color c,
			ref Rectangle out_rect){
		
		//compute root window coordinates of wnd
		int wnd_root_x,wnd_root_y;
		// Gives the screen position of wnd's origin, so x and y are relative to the window but the
		// rectangle is in screen space.
		ui_sys.translate_coords_to_root_window(wnd,out wnd_root_x,out wnd_root_y);
		
		//set start coordinates of output rectangle
		out_rect.X = wnd_root_x + x;
		out_rect.Y = wnd_root_y + y;
		
		//set fallback width and height of output rectangle
		out_rect.Width = wnd.get_width() - x;
		// Default area: from (x, y) to the window's right and bottom edges. The alignment cases
		// below narrow or shift it.
		out_rect.Height = wnd.get_height() - y;
		
		//compute center coordinates and do some other computations
		Rectangle text_rect;
		switch(align){
		case text_align_e.LEFT:
			// Example: a 200x100 window with x 10, y 10 and margin 4 gives X = root + 14, Y = root
			// + 14, width 182 and height 82.
			out_rect.X += margin;
			out_rect.Y += margin;
			out_rect.Width -= 2 * margin;
			out_rect.Height -= 2 * margin;
			break;
		case text_align_e.RIGHT:
			text_rect = font.MeasureString(
					null,
					text,
					draw_fmt,
					c);
			// Simplifies to X = window's root X + width - text width - margin, and width is
			// already less x, so x insets the text from the right edge: with width 400 and text
			// 120 wide, margin 5, x 0, X ends at 275 right of the window's root X.
			out_rect.X += (out_rect.Width - (text_rect.Width + out_rect.X - wnd_root_x + margin));
			// RIGHT applies the margin only at the top and leaves the height as it was.
			out_rect.Y += margin;
			break;
		case text_align_e.CENTER:
		case text_align_e.CENTER_HORZ:
		case text_align_e.CENTER_VERT:
			text_rect = font.MeasureString(
					null,
					text,
					draw_fmt,
					c);
			if(align != text_align_e.CENTER_VERT){
				// Example: a 400 px area with 100 px of text moves X right by 150. Any margin is
				// ignored in the center cases.
				out_rect.X += (out_rect.Width - text_rect.Width) / 2;
			}
			if(align != text_align_e.CENTER_HORZ){
				out_rect.Y += (out_rect.Height - text_rect.Height) / 2;
			}
			break;
		default:
			break;
		}
	}

	/* Returns the absolute height of the given font. */

	public static int get_font_height(font_style_e style,font_size_e size){
        
        // A negative height, as GDI-style font descriptions use for character height, is returned
        // as its absolute value.
        int height = select_font(style, size).Description.Height;

		return height > 0 ? height : height * -1;
	}

	/* Returns bounding rectangle of text output rectangle. */

	public static Rectangle get_text_rectangle(
			ui_window_t wnd,
			int margin,
			text_align_e align,
			font_style_e style,
			font_size_e size,
			int x,
			int y,
			string text,
			Color c){
		
		Rectangle out_rect = new Rectangle(0,0,0,0);
		Rectangle text_rect;
		Direct3D.Font f = select_font(style,size);
		
		compute_output_rectangle(
				wnd,
				margin,
				align,
				f,
				x,
				y,
				text,
				draw_fmt,
				c,
				ref out_rect);
		
		// The position comes from compute_output_rectangle, but the size is replaced by the
		// measured text, dropping the fallback width and height.
		text_rect = f.MeasureString(
				null,
				text,
				draw_fmt,
				c);
		out_rect.Width = text_rect.Width;
		out_rect.Height = text_rect.Height;
		
		return out_rect;
	}

	/* Draws the given text in the specified style, size and color at the specified position relative to the given window. */

	public static void draw_text(
			ui_window_t wnd,
			int margin,
			text_align_e align,
			font_style_e style,
			font_size_e size,
			int x,
			int y,
			string text,
			Color c){
		
		// The static txt_out_rect is reused on every call. compute_output_rectangle sets all four
		// of its fields, so nothing carries over between calls.
		Direct3D.Font f = select_font(style,size);
		

		
		compute_output_rectangle(
				wnd,
				margin,
				align,
				f,
				x,
				y,
				text,
				draw_fmt,
				c,
				ref txt_out_rect);
		
		// draw_fmt wraps words at the rectangle width and does not clip, so text can spill past
		// the rectangle's bottom.
		f.DrawText(null,text,txt_out_rect,draw_fmt,c);
			
		
	}

	/* Draws a selection rectangle. */

	private static void render_selection_rectangle(){
		// Five pre-transformed vertices with the fifth equal to the first, so a four-segment line
		// strip closes the outline.
		Direct3D.CustomVertex.TransformedColored[] lines = new Direct3D.CustomVertex.TransformedColored[5];
		int color_lines = Color.FromArgb(0,0,255).ToArgb();
		lines[0].Position = new Vector4(sel_rect.X,sel_rect.Y,-0.5f,1.0f);
		lines[0].Color = color_lines;
		lines[1].Position = new Vector4(sel_rect.X,sel_rect.Y + sel_rect.Height,-0.5f,1.0f);
		lines[1].Color = color_lines;
		lines[2].Position = new Vector4(sel_rect.X + sel_rect.Width,sel_rect.Y + sel_rect.Height,-0.5f,1.0f);
		lines[2].Color = color_lines;
		lines[3].Position = new Vector4(sel_rect.X + sel_rect.Width,sel_rect.Y,-0.5f,1.0f);
		lines[3].Color = color_lines;
		lines[4] = lines[0];
		
		Direct3D.CustomVertex.TransformedColored[] quad = new Direct3D.CustomVertex.TransformedColored[4];
		int color = Color.FromArgb(102,102,102,255).ToArgb();
		// Vertices 3 and 2 are the left corners moved 1 px right, and 1 and 0 are the right
		// corners, so the two-triangle strip fills the box just inside the left line.
		quad[3].Position = new Vector4(lines[0].Position.X + 1.0f,lines[0].Position.Y,lines[0].Position.Z,lines[0].Position.Z);/* 3 */
		quad[3].Color = color;
		quad[2].Position = new Vector4(lines[1].Position.X + 1.0f,lines[1].Position.Y,lines[1].Position.Z,lines[1].Position.Z);/* 2 */
		quad[2].Color = color;
		quad[1].Position = lines[3].Position;/* 1 */
		quad[1].Color = color;
		quad[0].Position = lines[2].Position;/* 0 */
		quad[0].Color = color;
		
		// Saves every state changed below and restores it after drawing, so later rendering finds
		// the device unchanged.
		Direct3D.Cull oldcullmode = dev.RenderState.CullMode;
		bool oldzenable = dev.RenderState.ZBufferWriteEnable;
		Direct3D.ColorSource oldmtlmode = dev.RenderState.DiffuseMaterialSource;
		bool oldab = dev.RenderState.AlphaBlendEnable;
		Direct3D.Blend oldsab = dev.RenderState.SourceBlend;
		Direct3D.Blend olddab = dev.RenderState.DestinationBlend;
		Direct3D.VertexFormats oldvf = dev.VertexFormat;
		
		// No culling, so strip winding doesn't matter. No depth writes, so the overlay leaves the
		// depth buffer alone. Source-alpha blending makes the fill's alpha of 102 translucent.
		dev.RenderState.CullMode = Direct3D.Cull.None;
		dev.RenderState.ZBufferWriteEnable = false;
		dev.RenderState.DiffuseMaterialSource = Direct3D.ColorSource.Color1;
		dev.RenderState.AlphaBlendEnable = true;
		dev.RenderState.SourceBlend = Direct3D.Blend.SourceAlpha;
		dev.RenderState.DestinationBlend = Direct3D.Blend.InvSourceAlpha;
		dev.VertexFormat = Direct3D.VertexFormats.Transformed |
			Direct3D.VertexFormats.Diffuse;
		
		dev.DrawUserPrimitives(Direct3D.PrimitiveType.LineStrip,4,lines);
		dev.DrawUserPrimitives(Direct3D.PrimitiveType.TriangleStrip,2,quad);
		
		dev.RenderState.CullMode = oldcullmode;
		dev.RenderState.ZBufferWriteEnable = oldzenable;
		dev.RenderState.DiffuseMaterialSource = oldmtlmode;
		dev.RenderState.AlphaBlendEnable = oldab;
		dev.RenderState.SourceBlend = oldsab;
		dev.RenderState.DestinationBlend = olddab;
		dev.VertexFormat = oldvf;
	}

	/* Internal function for loading all font styles and sizes. */

	private static void init_text_system(){
		Font font;
		float[] font_sizes = {
			FONT_SIZE_SMALL,
			FONT_SIZE_MEDIUM,
			FONT_SIZE_LARGE
		};
		
		ui.font = new Direct3D.Font[3];
		ui.bf_font = new Direct3D.Font[3];
		ui.it_font = new Direct3D.Font[3];
		int cnt = 0;
		// font_sizes lists small, medium and large in enum order, so cnt equals the font_size_e
		// ordinal for every slot it fills.
		foreach(float f in font_sizes){
			// REGULAR
			font = new Font(
				//name of font family
				"Arial",
				//height to window or fixed number in world coordinates
				f,
				//font style
				FontStyle.Regular);
			// The GDI font's size is in points. A Direct3D font is created from it for each of the
			// three styles.
			ui.font[cnt] = new Direct3D.Font(dev,font);

			// BOLD
			font = new Font(
				//name of font family
				"Arial",
				//height to window or fixed number in world coordinates
				f,
				//font style
				FontStyle.Bold);
			ui.bf_font[cnt] = new Direct3D.Font(dev,font);
			
			// ITALIC
			font = new Font(
				//name of font family
				"Arial",
				//height to window or fixed number in world coordinates
				f,
				//font style
				FontStyle.Italic);
			ui.it_font[cnt] = new Direct3D.Font(dev,font);
			
			++cnt;
		}
	}
	
	/// <summary>
	/// Used by set_mouse_cursor to turn a hotspot into the space the cursor image takes right of
	/// and below the hotspot.
	/// </summary>
	private static int mouse_cursor_width = 32;
	
	/// <summary>
	/// True from a drag-starting LMOUSE_DOWN until LMOUSE_UP calls reset_selection. While true,
	/// edge scrolling and hover notifications stop.
	/// </summary>
	private static bool lmouse_was_down = false;
	
	/// <summary>
	/// Set by start_game and cleared by abort_game. Drags, scrolling, clicks and Escape behavior
	/// depend on it.
	/// </summary>
	private static bool game_started = false;
	
	/// <summary>
	/// Set by return_to_menu and cleared by start_game and abort_game. While true, the root window
	/// ignores game input.
	/// </summary>
	private static bool game_paused = false;
	
	/// <summary>
	/// Set by show_credits and cleared when Escape leaves the credits screen.
	/// </summary>
	private static bool watching_credits = false;

	private static ui_minimap_t minimap = null;

	private static ui_unit_control_t unit_control = null;
	
	private static ui_bar_t bar = null;

	private static ui_console_t con = null;
	
	/// <summary>
	/// True while the pointer is in an edge zone. A left press in this state doesn't start a drag.
	/// </summary>
	private static bool was_scrolling = false;
	private static int cur_cursor_hotspot_x,cur_cursor_hotspot_y,right_mouse_icon_space,down_mouse_icon_space;
	private static Direct3D.Surface normal_cursor,info_cursor,attack_cursor,repair_cursor,scrollleft_cursor,scrolldown_cursor,scrollup_cursor,scrollright_cursor;
	/// <summary>
	/// Drag anchor. sel_rect is normalized against it, so the rectangle can grow in any direction
	/// from the press point.
	/// </summary>
	private static int lmouse_down_x,lmouse_down_y;
	private static Rectangle sel_rect;
	private static ui_geo_graphic_t sel_graphic;
	
	private static int mouseover_noise_id,press_noise_id,rel_noise_id;

	private static Direct3D.Device dev;

	private static Direct3D.Font[] font;//Arial normal
	private static Direct3D.Font[] bf_font;//Arial bold faced
	private static Direct3D.Font[] it_font;//Arial italic
	private static Rectangle txt_out_rect;
	/// <summary>
	/// Shared by measuring and drawing, so get_text_rectangle matches what draw_text renders.
	/// </summary>
	private const Direct3D.DrawTextFormat draw_fmt = Direct3D.DrawTextFormat.WordBreak|Direct3D.DrawTextFormat.NoClip;
	private const float FONT_SIZE_SMALL = 8.0f;
	private const float FONT_SIZE_MEDIUM = 14.0f;
	private const float FONT_SIZE_LARGE = 24.0f;
	private const string TEX_PATH = "textures/ui/";
	private const string SND_PATH = "sounds/";

	private static IGameEngine game_engine;

	public const int minimap_tex_size = 256;

	public const int minimap_width = 203;
	public const int minimap_height = 203;

	/// <summary>
	/// Screen size from init. Used for menu layout, edge-scroll thresholds and in-game window
	/// placement.
	/// </summary>
	private static int width, height;
	
	/* Interface for an event notification function. Used for informing the client application about various UI events. */

	public delegate cursor_e notify_callback(int x,int y,int width,int height,game_event game_ev,Command cmd);

	/// <summary>
	/// The host's callback from init. notify_app calls it without a null check.
	/// </summary>
	private static notify_callback notify = null;

	private static ui_window_t root_wnd;
	
	private static ui_system_t ui_sys;
	
	private ui(){}

	/* Internal function for handling input from the root window (events that are not handled by any other window). */

	private static void notify_app(int x,int y,int width,int height,game_event game_ev,Command cmd){
		// The host returns a cursor for each notification. It is applied only for Auto_Decide and
		// when it isn't NOCHANGE, so a cursor set by a button handler is kept.
		cursor_e c = notify(x,y,width,height,game_ev,cmd);
		if(cmd == Command.Auto_Decide && c != cursor_e.NOCHANGE){
			set_mouse_cursor(c);
		}
	}
	
	private static void reset_selection(){
		// Releasing the capture taken in the LMOUSE_DOWN case gives mouse events back to the other
		// windows.
		sel_rect.X = sel_rect.Y = sel_rect.Width = sel_rect.Height = 0;
		lmouse_was_down = false;
		ui_sys.unset_mouse_capture();
	}
	
	private static void root_window_handler(ui_system_t ui_sys,ui_window_t.event_e type,int x,int y,KeyEventArgs k){
		
		switch(type){
		case ui_window_t.event_e.KEY_DOWN:
			switch(k.KeyCode){
			// Focuses the console, raises it within its level and shows it, in that order.
			case Keys.OemPipe:
				ui.ui_sys.focus_window(con.get_root_item().wnd);
				ui.ui_sys.set_ontop_relative_to_level(con.get_root_item().wnd);
				con.show();
				break;
			}
			break;
		case ui_window_t.event_e.LMOUSE_DOWN:
			// A drag starts only in an unpaused game and outside an edge scroll. The root window
			// captures the mouse until reset_selection releases it.
			if(game_started && !game_paused && !was_scrolling){
				lmouse_was_down = true;
				sel_rect.X = lmouse_down_x = x;
				sel_rect.Y = lmouse_down_y = y;
				ui.ui_sys.set_mouse_capture(root_wnd);
			}
			break;
		case ui_window_t.event_e.MOUSE_MOVE:
			if(game_started && !game_paused){
				if(!lmouse_was_down){
					// Edges are tested left, up, right, down, and the first match wins. break
					// leaves the switch, so no MOUSE_MOVE notification is sent while scrolling.
					// The right and bottom limits depend on the current cursor: at a width of 1024
					// the POINTER starts a right scroll past x 985, and the SCROLL_RIGHT cursor's
					// 1 px space keeps it going up to 1007.
					if(x < 16){/* scroll left */
						was_scrolling = true;
						set_mouse_cursor(cursor_e.SCROLL_LEFT);
						notify_app(0,0,0,0,game_event.SCROLL_LEFT,Command.None);
						break;
					}
					else
					if(y < 16){/* scroll up */
						was_scrolling = true;
						set_mouse_cursor(cursor_e.SCROLL_UP);
						notify_app(0,0,0,0,game_event.SCROLL_UP,Command.None);
						break;
					}
					else
					if(x > width - (16 + right_mouse_icon_space)){/* scroll right */
						was_scrolling = true;
						set_mouse_cursor(cursor_e.SCROLL_RIGHT);
						notify_app(0,0,0,0,game_event.SCROLL_RIGHT,Command.None);
						break;
					}
					else
					if(y > height - (16 + down_mouse_icon_space)){/* scroll down */
						was_scrolling = true;
						set_mouse_cursor(cursor_e.SCROLL_DOWN);
						notify_app(0,0,0,0,game_event.SCROLL_DOWN,Command.None);
						break;
					}
					else
					if(was_scrolling){
						set_mouse_cursor(cursor_e.POINTER);
						notify_app(0,0,0,0,game_event.STOP_SCROLL,Command.None);
						was_scrolling = false;
					}
				}
			}
			
			if(game_started && !game_paused){
				if(lmouse_was_down == true){
					// Normalizes the rectangle to a positive size. For example, anchor (300,200)
					// and mouse (250,260) give X 250, width 50, Y 200, height 60.
					if(x >= lmouse_down_x){
						sel_rect.Width = x - lmouse_down_x;
					}
					else{
						sel_rect.X = x;
						sel_rect.Width = lmouse_down_x - x;
					}
					
					if(y >= lmouse_down_y){
						sel_rect.Height = y - lmouse_down_y;
					}
					else{
						sel_rect.Y = y;
						sel_rect.Height = lmouse_down_y - y;
					}
				}
				else{
					// While hovering without a drag, the host gets every position with Auto_Decide
					// and picks the cursor to show.
					notify_app(x,y,0,0,game_event.MOUSE_MOVE,Command.Auto_Decide);
				}
			}
			break;
		case ui_window_t.event_e.LMOUSE_UP:
			int sel_width = 0,sel_height = 0;
			if(game_started && !game_paused){
				if(lmouse_was_down == true){
					// After a drag, the click carries the rectangle's origin and size. A plain
					// click keeps the raw x, y with size 0x0.
					x = sel_rect.X;
					y = sel_rect.Y;
					sel_width = sel_rect.Width;
					sel_height = sel_rect.Height;
					// Clears the selection before notifying, so the host sees the selection state
					// already reset.
					reset_selection();
				}

				notify_app(x,y,sel_width,sel_height,game_event.LMOUSE_CLICK,Command.Auto_Decide);
			}
			break;
		case ui_window_t.event_e.MOUSE_LEAVE:
			con_print_line("Mouse left the root window.");
			// Stops any active scroll when the pointer leaves the window, so the host doesn't go
			// on scrolling with no further edge events.
			if(was_scrolling){
				con_print_line("Signaled STOP_SCROLL.");
				set_mouse_cursor(cursor_e.POINTER);
				notify_app(0,0,0,0,game_event.STOP_SCROLL,Command.None);
				was_scrolling = false;
			}
			break;
		case ui_window_t.event_e.RMOUSE_UP:
			break;
		case ui_window_t.event_e.MMOUSE_UP:
			break;
		case ui_window_t.event_e.MOUSE_ENTER:
			break;
		}
	}

	/* UI event handler functions (Buttons in the main menu and in the in-game window). */

	private static void start_game(ui_system_t ui_sys,object args){
		
		// Clears the current screen and builds the in-game one: minimap bottom-left and unit
		// control bottom-right, each 16 px from the edges, and a full-width bar height/32 tall (24
		// px at a height of 768).
		ui.ui_sys.reset_tree();

		/* create minimap window */
		sprite_t map_spr = new sprite_t(dev,TEX_PATH + "minimap_control/map1.tga");
		minimap = new ui_minimap_t(dev,map_spr,new ui_building_block_t.ui_event_callback_t(on_minimap_click));
		minimap.move(16,height - minimap.get_height() - 16);

		/* create unit control window */
		sprite_t unit_img = new sprite_t(dev,TEX_PATH + "unit_control/unit_control2.tga");
		sprite_t info_img = new sprite_t(dev,TEX_PATH + "cursor/info-gold.tga");
		sprite_t repair_img = new sprite_t(dev,TEX_PATH + "cursor/repair-grey.tga");
		sprite_t attack_img = new sprite_t(dev,TEX_PATH + "cursor/attack-red.tga");
		
		unit_control = new ui_unit_control_t(
				unit_img,
				info_img,
				repair_img,
				attack_img,
				new ui_building_block_t.ui_event_callback_t(on_info_button_click),
				new ui_building_block_t.ui_event_callback_t(on_repair_button_click),
				new ui_building_block_t.ui_event_callback_t(on_attack_button_click));
		unit_control.move(width - unit_control.get_width() - 16,height - unit_control.get_height() - 16);

		/* create bar window */
		bar = new ui_bar_t(dev,width,height/32,
				new ui_building_block_t.ui_event_callback_t(notify_zoomin),
				new ui_building_block_t.ui_event_callback_t(notify_zoomout),
				new ui_building_block_t.ui_event_callback_t(return_to_menu));

		ui.ui_sys.add_toplevel_subtree(minimap.get_root_item());
		ui.ui_sys.add_toplevel_subtree(con.get_root_item());
		ui.ui_sys.add_toplevel_subtree(unit_control.get_root_item());
		ui.ui_sys.add_toplevel_subtree(bar.get_root_item());
		
		// game_started is read before it is set below, so the first call sends START and later
		// calls from the paused menu send RESUME.
		if(game_started){
			notify_app(0,0,0,0,game_event.RESUME,Command.None);/* resume game */
		}
		else{
			notify_app(0,0,0,0,game_event.START,Command.None);/* start new game */
		}
		
		game_started = true;
		game_paused = false;
	}

	private static void quit_game(ui_system_t ui_sys,object args){
		// Only notifies the host. No UI state or flags change here.
		notify_app(0,0,0,0,game_event.QUIT,Command.None);/* quit game */
	}
	
	private static void abort_game(ui_system_t ui_sys,object args){
		// Rebuilds the fresh-start menu before sending STOP, then clears both flags so the next
		// start_game sends START.
		ui_sys.reset_tree();
		create_menu_tree(false);
		
		notify_app(0,0,0,0,game_event.STOP,Command.None);/* stop game */
		game_started = false;
		game_paused = false;
	}

	private static void show_credits(ui_system_t ui_sys,object args){
		ui.ui_sys.reset_tree();
		create_credits_tree();
		// Read by the Escape handling in process_key_input to return to the matching menu.
		watching_credits = true;
	}

	private static void on_minimap_click(ui_system_t ui_sys,object args){
		// The minimap passes its click position in args_t, and the coordinates are forwarded
		// unchanged.
		ui_minimap_t.args_t a = (ui_minimap_t.args_t)args;
		notify_app(a.x,a.y,0,0,game_event.MINIMAP_CLICK,Command.None);	
	}

	private static void return_to_menu(ui_system_t ui_sys,object args){
		// Guards against repeated calls: while paused or before any start, a second Escape or bar
		// click does nothing.
		if(game_paused || !game_started){
			return;
		}

		// Cleared so get_minimap_texture returns null while paused. start_game creates a new
		// minimap on resume.
		minimap = null;		
		game_paused = true;
		
		ui_sys.reset_tree();
		create_menu_tree(true);
		
		notify_app(0,0,0,0,game_event.PAUSE,Command.None);/* pause game */
	}

	private static void notify_zoomout(ui_system_t ui_sys,object args){
		notify_app(0,0,0,0,game_event.ZOOM_OUT,Command.None);
	}

	private static void notify_zoomin(ui_system_t ui_sys,object args){
		notify_app(0,0,0,0,game_event.ZOOM_IN,Command.None);
	}

	private static void on_attack_button_click(ui_system_t ui_sys,object args){
		// The cursor is set directly and the command isn't Auto_Decide, so notify_app won't
		// replace it with the host's answer. The repair and info handlers below work the same way.
		set_mouse_cursor(cursor_e.ATTACK);
		notify_app(0,0,0,0,game_event.NONE,Command.Attack);
	}

	private static void on_repair_button_click(ui_system_t ui_sys,object args){
		set_mouse_cursor(cursor_e.REPAIR);
		notify_app(0,0,0,0,game_event.NONE,Command.Repair);
	}

	private static void on_info_button_click(ui_system_t ui_sys,object args){
		set_mouse_cursor(cursor_e.INFO);
		notify_app(0,0,0,0,game_event.NONE,Command.Info);
	}
}
