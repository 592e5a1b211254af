using Xunit;

// The tests share the engine's and the game's statics: they run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
