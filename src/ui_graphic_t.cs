/// <summary>
/// A drawable element that can be drawn at a position, highlighted, and tested per pixel.
/// </summary>
public interface
ui_graphic_t {
  void
  draw (int x, int y);

  void
  highlight (bool onoff);

  bool
  test_pixel (int x, int y);
}
