using Xunit;

// The player-driven tests share the engine's statics: they run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
