/*
 * Draws a translucent bar with Direct3D pre-transformed vertices, with two square symbol buttons
 * at its left end and a wider text button at its right end. ui_geo_graphic_t keeps three vertex
 * arrays: a filled quad, an outline loop and symbol lines. Its resize sets their positions,
 * set_vertex_colors sets their colors, and highlight switches between the normal and the highlight
 * color pair. Its draw saves the device render states it changes, renders the three arrays and
 * then restores those states. ui_bar_t makes the bar window the tree's current node, adds the
 * buttons under it and forwards mouse move and leave events to the root window.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

public class ui_geo_graphic_t : ui_graphic_t
{
	/// <summary>
	/// NONE draws no symbol lines, PLUS draws two and MINUS draws one, as resize records in
	/// num_sym_lines.
	/// </summary>
	public enum symbol_e
	{
		NONE,
		PLUS,
		MINUS
	}
	private Device dev;
	private symbol_e sym;
	/// <summary>
	/// Primitive count that draw passes for the LineList; it stays 0 for NONE, so sym_verts is not
	/// drawn.
	/// </summary>
	private int num_sym_lines = 0;
	private int outline_color, fill_color, hl_outline_color, hl_fill_color;
	/// <summary>
	/// Up to two line segments: vertices 0-1 form the horizontal line and 2-3 the vertical one.
	/// </summary>
	private CustomVertex.TransformedColored[] sym_verts;
	/// <summary>
	/// Five outline vertices: four corners plus a repeat of the first, so a four-segment LineStrip
	/// closes the rectangle.
	/// </summary>
	private CustomVertex.TransformedColored[] verts;
	/// <summary>
	/// Four fill vertices that form a two-triangle strip.
	/// </summary>
	private CustomVertex.TransformedColored[] verts2;

	public ui_geo_graphic_t(Device dev, symbol_e sym, int x, int y, int width, int height, int outline_color, int fill_color)
	{
		Color cc;
		int temp_r, temp_g, temp_b;

		this.dev = dev;
		this.sym = sym;
		sym_verts = new CustomVertex.TransformedColored[4];
		verts = new CustomVertex.TransformedColored[5];
		verts2 = new CustomVertex.TransformedColored[4];
		cc = Color.FromArgb(fill_color);
		// The highlight fill is the fill color lightened by 77 per channel, clamped at 255, with
		// alpha kept; for example, (0xAA,128,99,255) becomes (0xAA,205,176,255).
		temp_r = cc.R + 77;
		temp_g = cc.G + 77;
		temp_b = cc.B + 77;
		cc = Color.FromArgb(cc.A, temp_r > 255 ? 255 : temp_r, temp_g > 255 ? 255 : temp_g, temp_b > 255 ? 255 : temp_b);
		// The highlight outline is the same as the normal outline.
		set_colors(outline_color, fill_color, outline_color, cc.ToArgb());
		// The graphic starts with its normal colors.
		set_vertex_colors(this.outline_color, this.fill_color);
		resize(x, y, width, height);
	}
	/// <summary>
	/// Only stores the colors; the vertices change at the next highlight call.
	/// </summary>
	public void set_colors(int outline_color, int fill_color, int hl_outline_color, int hl_fill_color)
	{
		this.outline_color = outline_color;
		this.fill_color = fill_color;
		this.hl_outline_color = hl_outline_color;
		this.hl_fill_color = hl_fill_color;
	}
	/// <summary>
	/// Positions are screen pixels with z -0.5, so draw ignores its own arguments and moving the
	/// graphic needs another resize.
	/// </summary>
	public void resize(int x, int y, int width, int height)
	{
		int wp8;
		int hp8;
		int wp2;
		int hp2;

		// Integer division: the symbol is inset by an eighth of the size and centered at half; for
		// a 16x16 box, hp8=2 and hp2=8.
		wp8 = width / 8;
		hp8 = height / 8;
		wp2 = width / 2;
		hp2 = height / 2;

		switch (sym)
		{
			case symbol_e.NONE:
				num_sym_lines = 0;
				break;
			case symbol_e.PLUS:
				num_sym_lines = 2;
				sym_verts[0].Position = new Vector4(x + hp8,             y + hp2, -0.5f, 1.0f);
				sym_verts[1].Position = new Vector4(x + width - hp8,     y + hp2, -0.5f, 1.0f);
				sym_verts[2].Position = new Vector4(x + wp2,             y + wp8, -0.5f, 1.0f);
				sym_verts[3].Position = new Vector4(x + wp2, y + height - hp8, -0.5f, 1.0f);
				break;
			// MINUS sets only entries 0-1; entries 2-3 keep older values, but with one line they
			// are not drawn.
			case symbol_e.MINUS:
				num_sym_lines = 1;
				sym_verts[0].Position = new Vector4(x + hp8,         y + hp2, -0.5f, 1.0f);
				sym_verts[1].Position = new Vector4(x + width - hp8, y + hp2, -0.5f, 1.0f);
				break;
		}

		// Corner order is top-left, bottom-left, bottom-right, top-right; assigning Position
		// leaves the colors already set.
		verts[0].Position = new Vector4(x,         y,          -0.5f, 1.0f);
		verts[1].Position = new Vector4(x,         y + height, -0.5f, 1.0f);
		verts[2].Position = new Vector4(x + width, y + height, -0.5f, 1.0f);
		verts[3].Position = new Vector4(x + width, y,          -0.5f, 1.0f);
		// Copies the whole vertex, color included, to close the loop.
		verts[4] = verts[0];
		// The strip runs bottom-right, top-right, bottom-left, top-left; the left edge is shifted
		// one pixel right.
		verts2[3].Position = new Vector4(verts[0].Position.X + 1, verts[0].Position.Y, verts[0].Position.Z, verts[0].Position.Z);
		verts2[2].Position = new Vector4(verts[1].Position.X + 1, verts[1].Position.Y, verts[1].Position.Z, verts[1].Position.Z);
		verts2[1].Position = verts[3].Position;
		verts2[0].Position = verts[2].Position;
	}
	public void draw(int x, int y)
	{
		Cull old_cull_mode;
		bool old_z_write;
		ColorSource old_material_source;
		bool old_alpha_blend;
		Blend old_src_blend, old_dest_blend;
		VertexFormats old_vertex_format;
		
		// Culling is off so the strip's winding doesn't matter. Alpha blending with
		// SourceAlpha/InvSourceAlpha lets the fill's alpha show what is beneath.
		old_cull_mode = dev.RenderState.CullMode; dev.RenderState.CullMode = Cull.None;
		old_z_write = dev.RenderState.ZBufferWriteEnable; dev.RenderState.ZBufferWriteEnable = false;
		old_material_source = dev.RenderState.DiffuseMaterialSource; dev.RenderState.DiffuseMaterialSource = ColorSource.Color1;
		old_alpha_blend = dev.RenderState.AlphaBlendEnable; dev.RenderState.AlphaBlendEnable = true;
		old_src_blend = dev.RenderState.SourceBlend; dev.RenderState.SourceBlend = Blend.SourceAlpha;
		old_dest_blend = dev.RenderState.DestinationBlend; dev.RenderState.DestinationBlend = Blend.InvSourceAlpha;
		old_vertex_format = dev.VertexFormat; dev.VertexFormat = CustomVertex.TransformedColored.Format;
		// Fill first, then outline, then symbol, so the lines stay on top of the fill: 2 triangles
		// from 4 vertices, 4 lines from 5.
		dev.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, verts2);
		dev.DrawUserPrimitives(PrimitiveType.LineStrip, 4, verts);
		dev.DrawUserPrimitives(PrimitiveType.LineList, num_sym_lines, sym_verts);
		// Restoring the saved states keeps other drawing on this device unaffected.
		dev.RenderState.CullMode = old_cull_mode;
		dev.RenderState.ZBufferWriteEnable = old_z_write;
		dev.RenderState.DiffuseMaterialSource = old_material_source;
		dev.RenderState.AlphaBlendEnable = old_alpha_blend;
		dev.RenderState.SourceBlend = old_src_blend;
		dev.RenderState.DestinationBlend = old_dest_blend;
		dev.VertexFormat = old_vertex_format;
	}
	public bool test_pixel(int x, int y)
	{
		return true;
	}
	/// <summary>
	/// New colors appear at the next draw.
	/// </summary>
	public void highlight(bool onoff)
	{
		if (onoff)
			set_vertex_colors(hl_outline_color, hl_fill_color);
		else
			set_vertex_colors(outline_color, fill_color);
	}

	/// <summary>
	/// The foreach variable is only a copy; writes go through the index into the arrays.
	/// </summary>
	private void set_vertex_colors(int outline_color, int fill_color)
	{
		int i;

		i = 0;
		foreach (CustomVertex.TransformedColored tc in verts)
		{
			verts[i].Color = outline_color;
			i++;
		}
		i = 0;
		foreach (CustomVertex.TransformedColored tc in verts2)
		{
			verts2[i].Color = fill_color;
			i++;
		}
		i = 0;
		foreach (CustomVertex.TransformedColored tc in sym_verts)
		{
			sym_verts[i].Color = outline_color;
			i++;
		}
	}
}

public class ui_bar_t : ui_building_block_t
{
	private const int x = 0;
	private const int y = 0;
	private ui_geo_graphic_t g = null;

	public ui_bar_t(Device dev, int width, int height, ui_building_block_t.ui_event_callback_t on_zoomin_button_click, ui_building_block_t.ui_event_callback_t on_zoomout_button_click, ui_building_block_t.ui_event_callback_t on_menu_button_click)
	{
		Color c2;
		int outline_color, fill_color;
		int xx, yy, ww, hh;

		// Opaque outline; the fill's alpha of 0xAA makes the bar and buttons partly see-through.
		c2 = Color.FromArgb(0xFF, 27, 32, 133);
		outline_color = c2.ToArgb();
		fill_color = Color.FromArgb(0xAA, 128, 99, 255).ToArgb();

		g = new ui_geo_graphic_t(dev, ui_geo_graphic_t.symbol_e.NONE, 0, 0, width, height, outline_color, fill_color);

		// create bar window
		wnd = new ui_window_t();
		// Insertion order sets the tree shape: the bar is SELF, the first button is its CHILD and
		// the later ones are NEXT_SIBLING.
		wnd.move(0, 0);
		wnd.resize(width, height);
		wnd.ev_callback = new ui_window_t.event_callback(bar_handler);
		tree.insert_window(wnd, ui_tree_t.node_e.SELF);
		wnd.add_graphic(g);

		// create zoomin button for the bar
		ww = hh = height - 4;
		// Buttons are height-4 squares with a 2-pixel margin; for height 24, the first is 20x20 at
		// (2,2) and the second at (22,2), with no gap.
		xx = 2;
		yy = 2;
		ui_geo_graphic_t gg1 = new ui_geo_graphic_t(dev, ui_geo_graphic_t.symbol_e.PLUS, xx, yy, hh, ww, outline_color, fill_color);
		ui_button_t btn1 = new ui_button_t(xx, yy, ww, hh, ui_button_t.BEHAVE_ANIMOVER, gg1, -1, -1, -1, on_zoomin_button_click);
		tree.insert_window(btn1.get_root_item().wnd, ui_tree_t.node_e.CHILD);

		// create zoomout button for the bar
		ww = hh = height - 4;
		xx = xx + ww;
		yy = 2;
		ui_geo_graphic_t gg2 = new ui_geo_graphic_t(dev, ui_geo_graphic_t.symbol_e.MINUS, xx, yy, hh, ww, outline_color, fill_color);
		ui_button_t btn2 = new ui_button_t(xx, yy, ww, hh, ui_button_t.BEHAVE_ANIMOVER, gg2, -1, -1, -1, on_zoomout_button_click);
		tree.insert_window(btn2.get_root_item().wnd, ui_tree_t.node_e.NEXT_SIBLING);

		// create nap menu button for the bar
		ww = 3 * (height - 4);
		hh = height - 4;
		// The menu button is three squares wide and right-aligned; for height 24 it is 60 wide at
		// x = width-62.
		xx = width - 2 - ww;
		yy = 2;
		ui_geo_graphic_t gg3 = new ui_geo_graphic_t(dev, ui_geo_graphic_t.symbol_e.NONE, xx, yy, ww, hh, outline_color, fill_color);
		ui_button_t btn3 = new ui_button_t(xx, yy, ww, hh, ui_button_t.BEHAVE_ANIMOVER, gg3, -1, -1, -1, on_menu_button_click);
		// The label uses the outline color.
		btn3.change_text(0, ui.text_align_e.CENTER, ui.font_style_e.BOLD, ui.font_size_e.MEDIUM, "Menü", c2);
		tree.insert_window(btn3.get_root_item().wnd, ui_tree_t.node_e.NEXT_SIBLING);
	}

	// event handlers ==========================================================

	// TOP eventok a szulo a gyereknek adja
	private void bar_handler(ui_system_t ui_sys, ui_window_t.event_e type, int x, int y, KeyEventArgs k)
	{
		// Only mouse move and leave go to the root window, with null key data; all other events
		// are dropped.
		switch (type)
		{
			// eventek amiket propagalunk a root window-hoz
			case ui_window_t.event_e.MOUSE_MOVE:
			case ui_window_t.event_e.MOUSE_LEAVE:
				ui_sys.send_event_to_root_window(type, x, y, null);
				break;
		}
	}
}
