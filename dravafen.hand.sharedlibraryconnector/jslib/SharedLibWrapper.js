// Edge's entry to the shared library: builds it on the modules .NET hands in and calls back with it.
return function (libInit, callback) {
    callback(null, createLibrary(libInit.EventHandler, libInit.BLEModule, libInit.FileHandler));
};
