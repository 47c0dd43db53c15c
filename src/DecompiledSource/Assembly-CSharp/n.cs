internal class UnusedMarker
{
}
