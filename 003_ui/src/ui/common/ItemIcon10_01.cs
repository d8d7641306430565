/*
 * Item icon set up at size 1, version 0, without a count label.
 */
namespace ui.common
{
    public class ItemIcon10_01 : ItemImage
    {
        private void Awake()
        {
            initialize(1, 0);
        }
    }
}
