/*
 * Names three horizontal positions: left, middle and right.
 */
namespace M2AF
{
    enum Alignment
    {
        Left,
        Middle,
        Right
    }
}
