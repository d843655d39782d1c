/* Stand-in for SpbTestTool.dll, the maker's native tool, which can't be had here. CallMySpb calls
 * its CallSpbTestTool (cdecl, no arguments) and logs the value returned; this one does no work and
 * returns 0.
 * Here: gcc -shared -fPIC -o stubs/libSpbTestTool.so stubs/SpbTestTool.c
 * On Windows: build it into SpbTestTool.dll beside the .exe. */
#ifdef _WIN32
__declspec(dllexport)
#endif
int CallSpbTestTool(void)
{
    return 0;
}
