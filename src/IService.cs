/// <summary>
/// An app service that Facade creates and initializes in order.
/// </summary>
public interface IService
{
    void Initialize();
}
