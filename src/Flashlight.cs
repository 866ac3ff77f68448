public class Flashlight : Equipment
{
}
