/// <summary>
/// It has no members; StaticData's achivments dictionary stores it as its value type.
/// </summary>
public class Achivment  {


}
