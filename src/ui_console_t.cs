/*
 * Implements a text console drawn in a window at the top of the screen, with named commands and
 * variables kept in sorted, synchronized tables. Key-down events from the window reach
 * console_handler, which builds the input line in in_buf behind the prompt. On Return it prints
 * the line, splits it at the first space into a command name and an argument, and runs the command
 * through execute_command. Command functions return null on success or an error message, which is
 * printed together with the command's usage. Output collects in out_buf: print drops the oldest
 * lines once the text would overflow the window, and advance redraws the output and places the
 * input line directly below it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


public class ui_console_t : ui_building_block_t
{
  /// <summary>
  /// Bundles the constructor arguments of a command_t so that add_commands_by_params can register a
  /// whole table of commands at once.
  /// </summary>
  public struct
  command_params_t {
    public string				name;
    public string				usage;
    public string				desc;
    public command_t.command_func_t	cmd_func;

    public
    command_params_t (string name,
		      string usage,
		      string desc,
		      command_t.command_func_t cmd_func)
    {
	this.name = name;
	this.usage = usage;
	this.desc = desc;
	this.cmd_func = cmd_func;
    }
  }

  /// <summary>
  /// Bundles the arguments of a variable_t for add_variables_by_params; set_var_func is only
  /// installed when settable is true, and data becomes the variable's initial value.
  /// </summary>
  public struct
  variable_params_t {
    public string			name;
    public string			desc;
    public variable_t.to_string_func_t	to_string_func;
    public bool				settable;
    public variable_t.set_func_t	set_var_func;
    public object			data;

    public variable_params_t (string			name,
			      string			desc,
			      variable_t.to_string_func_t to_string_func,
			      bool			settable,
			      variable_t.set_func_t	set_var_func,
			      object			data)
    {
      this.name = name;
      this.desc = desc;
      this.to_string_func = to_string_func;
      this.settable = settable;
      this.set_var_func = set_var_func;
      this.data = data;
    }
  }

  /// <summary>
  /// Used both as the text's x offset and, twice over, in the height budget of remove_line_if_full.
  /// </summary>
  private const int	MARGIN = 8;
  private const int	x = 0, y = 0;
  private const int	cover_percent = 65;

  /// <summary>
  /// Caps Lock state, flipped by each Caps Lock key-down seen by console_handler rather than read
  /// from the keyboard.
  /// </summary>
  private bool cap = false;
  private string prompt = "> ";

  private Color input_color;
  private int font_height;

  /// <summary>
  /// Vertical offset of the input line; advance(VERT) sets it to the height of the output text so
  /// the input sits just below the output.
  /// </summary>
  private int in_text_y = 0;

  private ui.text_align_e	ALIGN = ui.text_align_e.LEFT;
  private ui.font_style_e	STYLE = ui.font_style_e.REGULAR;
  private ui.font_size_e	SIZE  = ui.font_size_e.MEDIUM;

  /// <summary>
  /// Always begins with the current prompt: reset_input_line restores it, and Backspace refuses to
  /// delete into it.
  /// </summary>
  private System.Text.StringBuilder 	in_buf;
  private System.Text.StringBuilder 	out_buf;
  private int				fg_color, bg_color;

  private Rectangle txt_rect;
  private int	   txt_in_id, txt_out_id;
  private ui_system_t ui_sys;

  /// <summary>
  /// Both tables are keyed by name, so lookups are exact and listings come out in sorted name
  /// order.
  /// </summary>
  private SortedList cmds;
  private SortedList vars;

  /// <summary>
  /// Lock object held while commands and variables are added and while a command function runs.
  /// </summary>
  private object sync_exec;

  /*---------------------------------------------------------------------------
    Constructor
    ---------------------------------------------------------------------------*/
  public
  ui_console_t (Microsoft.DirectX.Direct3D.Device  dev,
		ui_system_t  ui_sys, int  width, int  height,
		int fg_color, int  bg_color)
  {
    this.ui_sys = ui_sys;
    int wnd_width = width;
    // Scaling runs before the integer division: 768 gives 768 * 65 / 100 = 499.
    int wnd_height = height * cover_percent / 100;
    ui_geo_graphic_t frame =
      new ui_geo_graphic_t (dev, ui_geo_graphic_t.symbol_e.NONE,
			    x, y, wnd_width, wnd_height,
			    fg_color, bg_color);
    // The window uses the same origin and size as the frame graphic, and all its mouse and key
    // events are routed to console_handler.
    wnd = new ui_window_t ();
    wnd.move (x, y);
    wnd.resize (wnd_width, wnd_height);
    wnd.ev_callback = new ui_window_t.event_callback (console_handler);

    tree.insert_window (wnd, ui_tree_t.node_e.SELF);
    wnd.add_graphic (frame);

    out_buf = new System.Text.StringBuilder ();
    in_buf  = new System.Text.StringBuilder ();
    this.fg_color = fg_color;
    this.bg_color = bg_color;
    font_height = ui.get_font_height (STYLE,  SIZE);

    input_color  = Color.FromArgb (255, 255, 255);

    txt_out_id =
      wnd.add_text (MARGIN, ALIGN, STYLE, SIZE, 0, 0, "", Color.FromArgb (this.fg_color));

    // txt_rect has not been assigned yet, so the input text starts at offset 0; advance later
    // moves it below the output.
    txt_in_id =
      wnd.add_text (MARGIN, ALIGN, STYLE, SIZE, 0,
		    txt_rect.Y + txt_rect.Height, in_buf.ToString (),
		    Color.FromArgb (this.fg_color));

    sync_exec = new object ();
    
    cmds = new SortedList ();
    vars = new SortedList ();

    // The synchronized wrappers replace the plain lists, so each single Add or lookup on them is
    // serialized.
    cmds = SortedList.Synchronized (cmds);
    vars = SortedList.Synchronized (vars);

    command_params_t[] cmd_parms =
      { new command_params_t ("help",
			      "help <command name>",
			      "Displays a help text for the specified" +
			      " command.\n" +
			      "To see all available command names use" +
			      " ``ls cmds''.",
			      help_cmd_func),
	new command_params_t ("ls",
			      "ls cmds|vars",
			      "Lists variables and commands.",
			      ls_cmd_func),
	new command_params_t ("echo",
			      "echo <text>",
			      "Outputs a line with all text after the first" +
			      " space behind echo on this console.",
			      echo_cmd_func),
	new command_params_t ("show",
			      "show <variable name>",
			      "  Displayes the string value representation of" +
			      " the variable named <variable name>.",
			      show_cmd_func),
	new command_params_t ("set",
			      "set <variable name>=<value string>",
			      "Sets a variable to the specified value.\n" +
			      "The value string can be parsed in special ways" +
			      " depending on how the variable was created.\n\n" +
			      "New variables can be declared with the decl" +
			      " command (see ``help decl'').\n" +
			      "But there is also the possibility to add" +
			      " variables from within the game code.",
			      set_cmd_func),
	new command_params_t ("decl",
			      "decl <variable name>,<variable description>",
			      "This command creates a new string variable" +
			      " named <variable name> with the description" +
			      " <variable description>.\n" +
			      "This variable is initialized to `no value' and" +
			      " can be set using the set command" +
			      " (see ``help set'').",
			      decl_cmd_func),
	new command_params_t ("hide",
			      "hide",
			      "Hides this console.",
			      hide_cmd_func)
      };
    // The return value is ignored; -1 would mean every built-in command was registered.
    add_commands_by_params (cmd_parms);

    variable_t prompt_string =
      new variable_t ("prompt_string",
		      "This is the current command line prompt.", null);
    // set_prompt_var stores the new string both in the prompt field and in the variable, so show
    // prompt_string always reports the prompt in use.
    prompt_string.make_settable (set_prompt_var);
    prompt_string.data = prompt;
    add_variable (prompt_string);

    // The prompt must be in in_buf before print runs, because print calls advance, which draws the
    // input line.
    reset_input_line ();

    print ("libssbui console (libssbui v0.9.5 by"
	   + " Jonas Berger)\n"
	   + "  using "
	   + SoundEngine.GetVersion ()
	   + "\n\nType ``help help'' to get started.\n");
  }

  /*---------------------------------------------------------------------------
    This method displays the console and showes an input prompt.
    ---------------------------------------------------------------------------*/
  public void
  show ()
  {
    // advance(VERT) redraws the output and places the prompt line beneath it.
    wnd.hide (false);
    advance (advance_e.VERT);
  }

  public void
  hide ()
  {
    // Focus is cleared with null before the window is hidden.
    ui_sys.focus_window (null);
    wnd.hide (true);
  }

  public void
  print (string text)
  {
    // The output buffer is locked, so concurrent print calls are excluded from one another.
    lock (out_buf) {
      out_buf.Append (text);
      // Trimming runs before the redraw, so the drawn output never includes the lines that are
      // dropped.
      remove_line_if_full ();
      advance (advance_e.VERT);
    }
  }

  public void
  print_line (string text)
  {
    print (text + "\n");
  }

  public bool
  add_command (command_t cmd)
  {
    // SortedList.Add throws on a null or duplicate key; the catch turns that into false, and the
    // existing entry stays unchanged.
    try {
      lock (sync_exec) {
	cmds.Add (cmd.name, cmd);
      }
    } catch {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Stops at the first entry that cannot be added and returns its index, or -1 if all were added;
  /// with a duplicate at index 2, entries 0 and 1 stay registered and 2 is returned.
  /// </summary>
  public int
  add_commands_by_params (command_params_t[] cmd_parms)
  {
    int i = 0;
    foreach (command_params_t cp in cmd_parms) {
      command_t command =
	new command_t (cp.name, cp.usage, cp.desc, cp.cmd_func);
      if (!add_command (command))
	return i;
      i++;
    }

    return -1;
  }

  public bool
  add_variable (variable_t var)
  {
    try {
      lock (sync_exec) {
	vars.Add (var.name, var);
      }
    } catch {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Same contract as add_commands_by_params: the index of the first failing entry, or -1 when all
  /// were added.
  /// </summary>
  public int
  add_variables_by_params (variable_params_t[] var_parms)
  {
    int i = 0;
    foreach (variable_params_t vp in var_parms) {
      variable_t v = new variable_t (vp.name, vp.desc, vp.to_string_func);
      v.data = vp.data;
      if (vp.settable) {
	v.make_settable (vp.set_var_func);
      }
      if (!add_variable (v))
	return i;
      i++;
    }

    return -1;
  }

  /// <summary>
  /// Returns false when a null is passed, when the name is unknown, or when the command function
  /// returns an error string; in the last two cases the error, and for a failed command its usage,
  /// is printed to the console.
  /// </summary>
  private bool
  execute_command (string cmd_name, string cmd_arg)
  {
    if (cmd_name == null || cmd_arg == null) {
      return false;
    }

    int index = cmds.IndexOfKey (cmd_name);
    if (index >= 0) {
      command_t cmd = cmds.GetByIndex (index) as command_t;
      string cmd_retval;
      lock (sync_exec) {
	// The command gets an enumerator over all variables, and the lock keeps additions out while it
	// runs.
	cmd_retval = cmd.execute (cmd_arg, vars.GetEnumerator ());
      }
      if (cmd_retval != null) {
	print_line ("ERROR: " + cmd_retval);
	print_line ("\nUsage: " + cmd.usage);
	return false;
      }
    } else {
      print_line (String.Format("ERROR: There is no command named ``{0}''.", cmd_name));
      return false;
    }      
    return true;
  }

  /// <summary>
  /// The height budget is the output text, one input line and a margin above and below; when it
  /// reaches the window height, whole lines are cut from the front of out_buf. Example: window 499,
  /// font_height 16, MARGIN 8, text 480 gives 512, an excess of 13, and 13/16 + 0.5 = 1.31 removes
  /// one line.
  /// </summary>
  private void
  remove_line_if_full ()
  {
    int total_height = 2 * MARGIN + font_height;
    Rectangle r = ui.get_text_rectangle (wnd, MARGIN, ALIGN, STYLE, SIZE, 0, 0,
					 out_buf.ToString (),
					 Color.FromArgb (fg_color));
    total_height += r.Height;
    if (total_height >= wnd.get_height ()) {
      int lines_to_remove =
	(int) ((float) (total_height - wnd.get_height ()) / font_height + 0.5f);
      int i;
      for (; lines_to_remove > 0; lines_to_remove--) {
	// If no newline remains, IndexOf gives -1 and Remove(0, 0) leaves the buffer unchanged.
	i = out_buf.ToString ().IndexOf ('\n');
	out_buf.Remove (0, i + 1);
      }
    }
  }

  private void
  display_output_text ()
  {
    wnd.change_text (txt_out_id, MARGIN, ALIGN, STYLE, SIZE, 0, 0,
		     out_buf.ToString (),
		     Color.FromArgb (fg_color));
  }

  private enum advance_e { HORZ, VERT }

  private void
  display_input_text ()
  {
    wnd.change_text (txt_in_id, MARGIN, ALIGN, STYLE, SIZE, 0, in_text_y,
		     in_buf.ToString (), input_color);
  }

  /*---------------------------------------------------------------------------
    This method advances the text position. To be columnated or a new line.
    ---------------------------------------------------------------------------*/
  private void
  advance (advance_e dir)
  {
    // The output is always redrawn first, so txt_rect reflects the current output height before
    // the input line is placed.
    display_output_text ();
    txt_rect = wnd.get_text_rectangle (txt_out_id);
    if (dir == advance_e.VERT) {
      // VERT moves the input line below the output; HORZ keeps its position and only redraws it
      // after a typed character.
      in_text_y = txt_rect.Height;
      display_input_text ();
    } else if (dir == advance_e.HORZ) {
      display_input_text ();
    } else {
      print_line ("Internal error @ ui_console_t.advance()");
    }
  }

  private void
  reset_input_line ()
  {
    in_buf.Remove (0, in_buf.Length);
    in_buf.Append (prompt);
  }

  /// <summary>
  /// A named console value held in data, optionally writable through set_var and shown through
  /// ToString.
  /// </summary>
  public class variable_t {
    public delegate string	set_func_t (string str, variable_t var);
    public delegate string	to_string_func_t (object data);

    private string		name_;
    private string		desc_;
    private bool		is_settable_;
    private set_func_t		set_func;
    private to_string_func_t	to_string;
    public  object		data;

    public variable_t (string name, string desc,
		       to_string_func_t var_to_string)
    {
      name_	   = name;
      desc_	   = desc;
      is_settable_ = false;
      data	   = null;
      to_string	   = var_to_string;
    }

    public void
    make_settable (set_func_t set_func)
    {
      is_settable_ = true;
      this.set_func = set_func;
    }

    /// <summary>
    /// Returns null on success or an error message. A settable variable without a set function
    /// stores the raw string; one with a set function leaves the storing to that function.
    /// </summary>
    public string
    set_var (string str)
    {
      if (is_settable_) {
	if (set_func == null) {
	  data = str;
	  return null;
	} else {
	  return set_func (str, this);
	}
      }
      return "Variable is not writable.";
    }

    /// <summary>
    /// A null data value yields null, which show_cmd_func reports as declared but not set;
    /// otherwise the custom converter is used if one was given.
    /// </summary>
    public override string
    ToString ()
    {
      if (data == null) {
	return null;
      } else if (to_string == null) {
	return data.ToString ();
      }
      return to_string (data);
    }

    public string
    name {
      get { return name_; }
    }

    public string
    desc {
      get { return desc_; }
    }
  }

  /// <summary>
  /// A named command whose execute returns null on success or an error message; a command with no
  /// function always returns a fixed error.
  /// </summary>
  public class command_t {
    public delegate string	command_func_t (string arg,
						IEnumerator con_vars);

    private string		name_;
    private string		usage_;
    private string		desc_;
    private command_func_t	cmd_func;

    public
    command_t (string name, string usage, string desc,
	       command_func_t cmd_func)
    {
      name_	 = name;
      usage_	 = usage;
      desc_	 = desc;
      this.cmd_func		 = cmd_func;
    }

    public string
    execute (string arg, IEnumerator con_vars)
    {
      if (cmd_func == null) {
	return "Command is declared but not implemented!";
      }
      return cmd_func (arg, con_vars);
    }

    public string
    name {
      get { return name_; }
    }

    public string
    usage {
      get { return usage_; }
    }

    public string
    desc {
      get { return desc_; }
    }
  }

  #region Console command event method (commands) definitions.
  /*---------------------------------------------------------------------------
    "Help" command, prints the help text for the specified(1st argument) command.
    ---------------------------------------------------------------------------*/
  private string
  help_cmd_func (string arg, IEnumerator con_vars)
  {
    // Only a command name is accepted; the usage and description are printed directly and null is
    // returned.
    arg = arg.Trim ();
    if (arg == "") {
      return "Invalid argument!";
    }
    int index = cmds.IndexOfKey (arg);
    if (index >= 0) {
      command_t cmd = cmds.GetByIndex (index) as command_t;
      print_line ("Usage: " + cmd.usage);
      print_line ("\n" + cmd.desc);
    } else
      return String.Format ("There is no command named ``{0}''.", arg);

    return null;
  }

  /*---------------------------------------------------------------------------
    "Ls" command, lists commands or variables.
    ---------------------------------------------------------------------------*/
  private string
  ls_cmd_func (string arg, IEnumerator con_vars)
  {
    arg = arg.Trim ();
    if (arg == "vars") {
      string spcs;
      foreach (DictionaryEntry de in vars) {
	spcs = "";
	variable_t var = de.Value as variable_t;
	// Pads names to 32 columns so that the descriptions line up; "prompt_string" (13 characters)
	// gets 19 spaces, and names of 32 or more characters get none.
	int n = 32 - var.name.Length;

	if (n > 0) {
	  spcs = new string (' ', n);
	}

	print_line ("  " + var.name + spcs + var.desc);
      }
    } else if (arg == "cmds") {
      // Only the names are printed, in sorted order.
      foreach (DictionaryEntry de in cmds) {
	command_t cmd = de.Value as command_t;

	print_line ("  " + cmd.name);
      }
    } else {
      return "Invalid argument!";
    }

    return null;
  }

  /*---------------------------------------------------------------------------
    "Show" command, shows the value of the specified(1st argument) variable.
    ---------------------------------------------------------------------------*/
  private string
  show_cmd_func (string arg, IEnumerator con_vars)
  {
    arg = arg.Trim ();
    if (arg == "") {
      return "Invalid argument!";
    }
    int index = vars.IndexOfKey (arg);

    if (index >= 0) {
      variable_t var = vars.GetByIndex (index) as variable_t;

      // variable_t.ToString returns null when no value has been set.
      string	s = var.ToString ();

      if (s == null) {
	return "Variable is declared but not set to a value.";
      }

      print_line (s);
    } else
      return String.Format ("There is no variable named ``{0}''.", arg);

    return null;
  }

  /*---------------------------------------------------------------------------
    "Set" command, sets the value of the specified(1st(before '=')) variable to
    the specified(2nd(after '=')) value.
    ---------------------------------------------------------------------------*/
  private string
  set_cmd_func (string arg, IEnumerator con_vars)
  {
    // Only the start is trimmed here, so spaces in the value are kept: "prompt_string = $ " gives
    // the name "prompt_string" and the value " $ ".
    arg = arg.TrimStart ();
    string str, valstr;
    int index = arg.IndexOf ('=');
    if (arg == "" || index < 0) {
      return "Invalid argument!";
    }

    str = arg.Substring (0, index).TrimEnd ();
    if (index + 1 < arg.Length) {
      valstr = arg.Substring (index + 1);
    } else {
      valstr = "";
    }

    index = vars.IndexOfKey (str);

    if (index >= 0) {
      variable_t var = vars.GetByIndex (index) as variable_t;

      // The result of set_var is passed on unchanged, so its error text reaches execute_command.
      return var.set_var (valstr);
    }

    return String.Format ("There is no variable named ``{0}''.", str);
  }

  /*---------------------------------------------------------------------------
    "Decl" command, declares a settable string variable with the name given
    before the comma and the description given after it.
    ---------------------------------------------------------------------------*/
  private string
  decl_cmd_func (string arg, IEnumerator con_vars)
  {
    // Splits at the first comma; the name is trimmed but the description is kept as typed.
    int index = arg.IndexOf (',');
    // A trailing comma, which would give an empty description, is rejected.
    if (index < 0 || index + 1 == arg.Length) {
      return "Invalid argument.";
    }
    string varname = arg.Substring (0, index).Trim ();
    string vardesc = arg.Substring (index + 1);
    variable_t var = new variable_t (varname, vardesc, null);
    // With no set function, set stores the typed string as the new value.
    var.make_settable (null);
    if (!add_variable (var))
      return "Variable name already in use!";
    else
      return null;
  }

  /*---------------------------------------------------------------------------
    "Echo" command, prints the argument in the console.
    ---------------------------------------------------------------------------*/
  private string
  echo_cmd_func (string arg, IEnumerator con_vars)
  {
    // arg is everything after the first space of the typed line, as split by console_handler.
    print_line (arg);
    return null;
  }

  /*---------------------------------------------------------------------------
    "Hide" command, hides the console.
    ---------------------------------------------------------------------------*/
  private string
  hide_cmd_func (string arg, IEnumerator con_vars)
  {
    hide ();
    return null;
  }
  #endregion

  #region Console variables (cvars) set methods (methods for settable variables).
  private string
  set_prompt_var (string str, variable_t var)
  {
    // The new prompt takes effect at the next reset_input_line; the Return handler has already
    // stripped the old prompt before the command ran.
    prompt = str;
    var.data = str;
    return null;
  }
  #endregion

  #region Console event methods (event handlers).
  /* -------------------------------------------------------------------------
     Event method (event handler). Handles mouse and keyboard events on the
     console window.
     --------------------------------------------------------------------------*/
  private void
  console_handler (ui_system_t ui_sys, ui_window_t.event_e type,
		   int x, int y, KeyEventArgs k)
  {
    switch (type) {
    // A left click gives the console keyboard focus and raises it.
    case ui_window_t.event_e.LMOUSE_DOWN:
      ui_sys.focus_window (wnd);
      ui_sys.set_ontop_relative_to_level (wnd);
      break;

    case ui_window_t.event_e.KEY_DOWN:
      switch (k.KeyCode) {
      // The pipe key closes the console.
      case Keys.OemPipe:
	hide ();
	break;
      case Keys.Tab:
	break;
      case Keys.Return:
	char delimit = ' ';

	// The whole line, prompt included, is echoed to the output before the prompt is stripped off
	// for parsing.
	print_line (in_buf.ToString ());
	in_buf.Remove (0, prompt.Length);

	string	s = in_buf.ToString ().TrimStart ();
	// Splits at the first space: "set a=1" gives the command "set" and the argument "a=1"; "hide"
	// and "echo " both give an empty argument.
	int	i = s.IndexOf (delimit);

	if (i < 0) {
	  i = s.Length;
	}

	string	cmd_name = s.Substring (0, i);
	string	cmd_arg;

	if (i < s.Length - 1) {
	  cmd_arg = s.Substring (i + 1);
	} else {
	  cmd_arg = "";
	}

	// The result is ignored because errors have already been printed.
	execute_command (cmd_name, cmd_arg);

	// Every entered line, valid or not, leaves a fresh prompt below the output.
	reset_input_line ();
	advance (advance_e.VERT);
	break;
      case Keys.Back:
	// Stops at the prompt, so the prompt can never be erased.
	if (in_buf.Length == prompt.Length)
	  break;
	in_buf.Remove (in_buf.Length - 1, 1);
	display_input_text ();
	break;
      default:
	// The Caps Lock key itself matches none of the mappings below, so it adds no character.
	if (k.KeyData == Keys.Capital) {
	  cap = !cap;
	}
	char c;
	if (k.KeyData == Keys.Space) {
	  c = ' ';
	} else if (k.KeyCode >= Keys.A &&
		   k.KeyCode <= Keys.Z) {
	  // The key codes for A through Z equal the uppercase character codes; adding 32 gives
	  // lowercase, e.g. 65 'A' becomes 97 'a'. A letter stays uppercase if either Caps Lock or
	  // Shift is active.
	  c = (char) k.KeyValue;
	  if (! cap && ! k.Shift) {
	    c = (char) (c + 32);
	  }
	} else if (k.KeyCode == Keys.Oemcomma) {
	  c = ',';
	} else if (k.KeyCode == Keys.OemPeriod && (cap || k.Shift)) {
	  // Each shifted mapping pairs one key with a fixed character, such as Shift+0 giving '=', and
	  // is checked before the unshifted mapping of the same key.
	  c = ':';
	} else if (k.KeyCode == Keys.OemPeriod) {
	  c = '.';
	} else if (k.KeyCode == Keys.D1 && (cap || k.Shift)) {
	  c = '!';
	} else if (k.KeyCode == Keys.D0 && (cap || k.Shift)) {
	  c = '=';
	} else if (k.KeyCode == Keys.Oemplus && (cap || k.Shift)) {
	  c = '*';
	} else if (k.KeyCode == Keys.Oemplus) {
	  c = '+';
	} else if (k.KeyCode == Keys.OemMinus && (cap || k.Shift)) {
	  c = '_';
	} else if (k.KeyCode == Keys.OemMinus) {
	  c = '-';
	} else if (k.KeyCode == Keys.OemQuestion && (cap || k.Shift)) {
	  c = '\'';
	} else if (k.KeyCode == Keys.OemQuestion)
	  {
	    c = '#';
	  } else if (k.KeyCode == Keys.OemBackslash && (cap || k.Shift)) {
	  c = '>';
	} else if (k.KeyCode == Keys.OemBackslash) {
	  c = '<';
	} else if (k.KeyCode == Keys.OemOpenBrackets && (cap || k.Shift)) {
	  c = '?';
	} else if (k.KeyCode == Keys.D8 && (cap || k.Shift)) {
	  c = '(';
	} else if (k.KeyCode == Keys.D9 && (cap || k.Shift)) {
	  c = ')';
	} else if (k.KeyCode >= Keys.D0 && k.KeyCode <= Keys.D9) {
	  // The key codes for D0 through D9 equal the digit character codes.
	  c = (char) k.KeyValue;
	} else
	  break;

	in_buf.Append (new String (c, 1));
	// HORZ only redraws the input line in place.
	advance (advance_e.HORZ);
	break;
      }
      break;
    }
  }
  #endregion
}
