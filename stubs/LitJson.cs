// Stand-in for LitJson (outside code no registry serves): the game names it in one `using` and calls nothing of it.
namespace LitJson { }
