namespace Interactibles.Interactable.Specific.Altar
{
}
