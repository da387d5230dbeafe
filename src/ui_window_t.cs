/*
 * Holds a window's position, size, graphic, hidden and pixel-test flags, and a list of text
 * entries, plus the event callback that ui_system_t calls and the item linking it into a
 * ui_tree_t. Positions are relative to the parent window; ui_system_t adds up parent offsets when
 * drawing and hit testing. Mouse capture calls go through ui_system_t, which holds the single
 * captured window.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

public class ui_window_t
{
	public enum event_e
	{
		LMOUSE_DOWN,
		RMOUSE_DOWN,
		MMOUSE_DOWN,

		LMOUSE_UP,
		RMOUSE_UP,
		MMOUSE_UP,

		MOUSE_MOVE,

		MOUSE_ENTER,
		MOUSE_LEAVE,		

		KEY_DOWN,
		KEY_UP
	}

	/// <summary>
	/// x and y are window-relative for hit-tested mouse events, unadjusted coordinates for a
	/// captured window, and 0 for key events.
	/// </summary>
	public delegate void	event_callback(ui_system_t ui_sys,event_e type,int x,int y,KeyEventArgs k);

	// NOTE: margins don't work with centered text (for now)
	public class txt_entry_t
	{
		public ui.text_align_e align;
		public ui.font_style_e style;
		public ui.font_size_e size;
		public int margin;
		public int x;
		public int y;
		public string text;	
		public Color c;
	}

	public const int			RELATIVE_NONE=0;
	public const int			RELATIVE_RIGHT=0x01;
	public const int			RELATIVE_TOP=0x02;
	public const int			RELATIVE_BOTTOM=0x04;
	public const int			RELATIVE_LEFT=0x08;
	/// <summary>
	/// CENTER sets all four side bits, 0x0F.
	/// </summary>
	public const int			RELATIVE_CENTER=RELATIVE_LEFT|RELATIVE_BOTTOM|RELATIVE_TOP|RELATIVE_RIGHT;

	public ui_window_t.event_callback		ev_callback;
	/// <summary>
	/// Set by ui_tree_t.insert_window; ui_system_t follows it to sum offsets and reorder siblings.
	/// </summary>
	public ui_tree_item_t					item;	// bidirectional link to the item in the window tree

	private	ui_graphic_t					g;
	private	bool							hidden;
	private	bool							test_pixel;
	private	int								relative_pos;
	private int								x,y;
	private int								w,h;
	private ArrayList						txt_arr;
	/// <summary>
	/// Texts are only appended, so each id equals its index in txt_arr.
	/// </summary>
	private int								next_id;

	public						ui_window_t()
								{
									hidden=false;
									txt_arr=new ArrayList();
									next_id=0;
								
									h=w=y=x=0;
									relative_pos=0;
									g=null;
									test_pixel=false;
								}

	// public methods
	public	void				resize(int w,int h)
								{
									this.w=w;
									this.h=h;
								}

	public	void				move(int x,int y)
								{
									this.x=x;
									this.y=y;
								}

	/// <summary>
	/// Stores the bit mask from the RELATIVE_ constants alongside the position; move leaves it
	/// unchanged.
	/// </summary>
	public	void				move_relative(int x,int y,int relative_pos)
								{
									this.x=x;
									this.y=y;
									this.relative_pos=relative_pos;
								}

	public	void				add_graphic(ui_graphic_t g)
								{
									this.g=g;
								}

	public	void				remove_graphic()
								{
									g=null;
								}

	public ui_graphic_t			get_graphic()
								{
									return g;
								}

	public	int					get_x_position()
								{
									return x;
								}

	public	int					get_y_position()
								{
									return y;
								}

	public	int					get_width()
								{
									return w;
								}

	public	int					get_height()
								{
									return h;
								}

	// enables pixel test for graphical area - if the graphic has alpha channel buffer enabled,
	//	then pixel test will succeed only on the colored areas of the graphic
	public	void				enable_pixel_test(bool onoff)
								{
									test_pixel=onoff;
								}

	public	bool				is_pixel_test_enabled()
								{
									return test_pixel;
								}

	/// <summary>
	/// Returns true when this window holds capture afterwards, including if it already did.
	/// </summary>
	public	bool				capture_mouse(ui_system_t ui_sys)
								{
									// Returns false if another window kept the capture.
									return ui_sys.set_mouse_capture(this);
								}

	/// <summary>
	/// Only the holder can release capture; otherwise false is returned and capture is untouched.
	/// </summary>
	public	bool				stop_capture_mouse(ui_system_t ui_sys)
								{
									if (ui_sys.get_mouse_capture()!=this) return false;
									return ui_sys.unset_mouse_capture();
								}

	// NOTE: ID is zero-based incrementing number relative to other text entries,
	//			and will stay the same as it was when changing text (using change_text)
	public	int					add_text(int margin,ui.text_align_e align,ui.font_style_e style,ui.font_size_e size,int x,int y,string text,Color c)
								{
									txt_entry_t txt=new txt_entry_t();

									txt.margin=margin;
									txt.align=align;
									txt.style=style;
									txt.size=size;
									txt.x=x;
									txt.y=y;
									txt.text=text;
									txt.c=c;
	
									txt_arr.Add(txt);

									// First text gets 0, second 1, matching their list positions
									// used by change_text and get_text_rectangle.
									return next_id++;
								}

	public	bool				change_text(int id,int margin,ui.text_align_e align,ui.font_style_e style,ui.font_size_e size,int x,int y,string text,Color c)
								{	
									// An id outside 0 to count-1 makes the ArrayList indexer throw
									// ArgumentOutOfRangeException instead of returning false.
									txt_entry_t txt=txt_arr[id] as txt_entry_t;
								
									if (txt==null) return false;
						
									txt.margin=margin;
									txt.align=align;
									txt.style=style;
									txt.size=size;
									txt.x=x;
									txt.y=y;
									txt.text=text;			
									txt.c=c;

									return true;
								}

	/// <summary>
	/// Returns the live list, so edits through it change what render_window draws.
	/// </summary>
	public	ArrayList			get_texts()
								{
									return	txt_arr;
								}

	public	Rectangle			get_text_rectangle(int id)
								{
									txt_entry_t txt=txt_arr[id] as txt_entry_t;
								
									if (txt==null) return new Rectangle(0,0,0,0);

									return ui.get_text_rectangle(this,txt.margin,txt.align,txt.style,txt.size,txt.x,txt.y,txt.text,txt.c);
								}

	public	bool				is_hidden()
								{
									return hidden;
								}

	public	void				hide(bool onoff)
								{
									// A hidden window is neither drawn nor hit-tested, and its
									// children are skipped with it.
									hidden=onoff;
								}
}
