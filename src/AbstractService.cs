/// <summary>
/// Base class for services; Initialize is an empty virtual hook that subclasses may override.
/// </summary>
public abstract class AbstractService : IService {
    protected AbstractService() {
    }

    public virtual void Initialize() {
    }
}
