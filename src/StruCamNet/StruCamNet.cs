// DstvVersion.cs imports this namespace with `using StruCamNet;` but uses nothing from it; the
// empty declaration lets that directive compile.
namespace StruCamNet
{
}
