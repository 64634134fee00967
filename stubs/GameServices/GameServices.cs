// Stand-in for the mobile game services sign-in (GameServices), not the service itself: no service is reachable.
using System;

public class GameServices
{
    public static GameServices Instance { get; } = new GameServices();

    public void LogIn(Action<bool> onResult)
    {
        onResult(false);
    }
}
