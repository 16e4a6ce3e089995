// Stand-in for the uSequencer plugin: the namespace only.
namespace uSequencer {
}
