/*
 * Draws one cell of a grid-cut image at a position, with optional scale and rotation, and can read
 * its pixels. The texture is loaded from a file or created blank, and col and row pick a cell of
 * col_size by row_size. Each rotate call adds to sprite.Transform; the next draw appends scaling
 * and translation, renders, then resets the transform to identity, so rotations last for one draw
 * only.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


public class sprite_t : ui_graphic_t
{
    private string pict_path;
    public Texture sprite_pict;
    public Sprite sprite;
    private Rectangle sprite_size;
    private Vector3 pos;
    private Vector3 center;
    public int col_size;
    public int row_size;

    private float x_factor = 1f;
    private float y_factor = 1f;

    public int col = 0;
    public int row = 0;

    public sprite_t(Device dev, string pict_path)
    {
        this.pict_path = pict_path;
        sprite_pict = TextureLoader.FromFile(dev, pict_path);
        using (Surface surface = sprite_pict.GetSurfaceLevel(0))
        {
            SurfaceDescription desc = surface.Description;
            sprite_size = new Rectangle(0, 0, desc.Width, desc.Height);

            // These are integer halves of the whole texture, not of one cell, so a 65x40 image
            // pivots at (32,20).
            center = new Vector3(desc.Width / 2, desc.Height / 2, 0);
            col_size = desc.Width;
            row_size = desc.Height;
        }

        sprite = new Sprite(dev);
    }

    public sprite_t(Device dev, string pict_path, int col_size, int row_size)
    {
        this.pict_path = pict_path;
        this.col_size = col_size;
        this.row_size = row_size;

        sprite_pict = TextureLoader.FromFile(dev, pict_path);
        using (Surface surface = sprite_pict.GetSurfaceLevel(0))
        {
            SurfaceDescription desc = surface.Description;
            sprite_size = new Rectangle(0, 0, desc.Width, desc.Height);

            center = new Vector3(desc.Width / 2, desc.Height / 2, 0);
        }

        sprite = new Sprite(dev);
    }

    public sprite_t(Device dev, int col_size, int row_size)
    {
        pict_path = null;
        this.col_size = col_size;
        this.row_size = row_size;

        // No image is read here, so center stays the zero vector and the sprite pivots on its
        // top-left corner.
        sprite_pict = new Texture(dev, col_size, row_size,
                                  1, 0, Format.A8R8G8B8,
                                  Pool.Managed);
        sprite = new Sprite(dev);
    }

    public void set_position(float x, float y)
    {
        pos = new Vector3(x, y, 0);
    }

    public void set_position_left_corner(float x, float y)
    {
        // pos holds the centre, because draw uses center as the pivot;
        // get_position_left_corner_x/y take center off again.
        pos = new Vector3(x + center.X, y + center.Y, 0);
    }

    public float get_position_left_corner_x()
    {
        return pos.X - center.X;
    }

    public float get_position_left_corner_y()
    {
        return pos.Y - center.Y;
    }

    public void scale(float x_factor, float y_factor)
    {
        this.x_factor = x_factor;
        this.y_factor = y_factor;
    }

    public void rotate(float angle, float radius)
    {
        // Shifting up by radius before turning about Z makes the sprite orbit pos at that
        // distance.
        sprite.Transform *=
            Matrix.Translation(0, -radius, 0) *
            Matrix.RotationZ(angle);
    }

    public void draw()
    {
        // Any queued rotation applies first, then the scaling, then the move to pos.
        sprite.Transform *=
            Matrix.Scaling(x_factor, y_factor, 0) *
            Matrix.Translation(pos);

        sprite.Begin(SpriteFlags.AlphaBlend);

        // This picks the cell's source rectangle; with 32x32 cells, col 1 and row 2 start at
        // (32,64).
        sprite.Draw(sprite_pict, new Rectangle(col * col_size, row * row_size, col_size, row_size),
                    center, new Vector3(), Color.White.ToArgb());
        sprite.End();

        sprite.Transform = Matrix.Identity;
    }

    /// <summary>
    /// スプライト内の特定の位置のRGB情報をColor型で返します。
    /// </summary>
    public Color read_pixel(int x, int y)
    {
        SurfaceDescription desc = sprite_pict.GetLevelDescription(0);
        // Level 0 is read as one int per pixel in rows of desc.Width, so pixel (3,2) of a 64-wide
        // texture is index 131.
        int[] color = sprite_pict.LockRectangle(typeof(int), 0, LockFlags.ReadOnly, desc.Width * desc.Height) as int[];
        sprite_pict.UnlockRectangle(0);
        return Color.FromArgb(color[x + desc.Width * y]);
    }

    public void draw(int x, int y)
    {
        set_position_left_corner(x, y);
        draw();
    }

    public void highlight(bool onoff)
    {
        col = onoff ? 1 : 0;
    }

    public bool test_pixel(int x, int y)
    {
        // Only a fully transparent pixel returns false.
        return read_pixel(x, y).A != 0;
    }
}
