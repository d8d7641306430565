/*
 * Declares five eye states numbered 0 to 4, visible only inside this assembly because the enum has
 * no access modifier.
 */
using live2d;
namespace live2d
{
    namespace framework
    {
        enum EYE_STATE : int
        {
            STATE_FIRST,
            STATE_INTERVAL,
            STATE_CLOSING,
            STATE_CLOSED,
            STATE_OPENING,
        }
    }
}
