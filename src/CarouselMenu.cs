/// <summary>
/// Menu whose Open and Close only toggle visibility; Close ignores its flag, and graying out is off
/// unless a subclass overrides it.
/// </summary>
public class CarouselMenu : UIMenu
{
	public virtual void Open()
	{
		SetVisible(true);
	}

	public virtual void Close(bool closeCarousel = false)
	{
		SetVisible(false);
	}

	public virtual bool ShouldGrayOut()
	{
		return false;
	}
}
