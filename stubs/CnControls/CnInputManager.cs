// Stand-in for the CN Controls on-screen joystick package. PlayerControls.cs and DeathEmitter.cs import
// the namespace but call nothing in it, so it holds one empty type for the import to resolve.
namespace CnControls
{
    public static class CnInputManager
    {
    }
}
