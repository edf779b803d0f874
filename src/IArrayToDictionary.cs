/// <summary>
/// Data items that build their lookup dictionaries from the arrays read from JSON.
/// </summary>
public interface IArrayToDictionary
{
    void ArrayToDictionary();
}
