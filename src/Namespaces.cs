// The namespaces that the scripts' usings name; their types live in lanvarex itself.
namespace lanvarex.utilities { }
namespace lanvarex.player { }
namespace lanvarex.input { }
namespace lanvarex.communication { }
