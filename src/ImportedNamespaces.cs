// Namespaces that files of the game import and never use: declared here so that the imports resolve.
namespace Peldevio.IoC { }
namespace Peldevio.Gateway { }
