// Stand-in for the BackEnd game server: placeholder entry point, filled by the server stand-in.
namespace BackendServer
{
    public static class Program
    {
        public static void Main(string[] args) { }
    }
}
