// Stand-in for NGUI 2.x UISlicedSprite: a nine-sliced sprite (drawn like any sprite here).
public class UISlicedSprite : UISprite
{
}
