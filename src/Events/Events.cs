namespace Events
{
}
