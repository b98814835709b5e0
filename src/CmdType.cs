/*
 * Voice command kinds; the numbers are the cmdtype values of Resources/VoicePage/cmdconfig.json
 * and cmditemconfig.json.
 */
public enum CmdType
{
    None = 0,
    play = 1,
    Search = 2,
    Adjust = 3,
    Last = 4,
    Next = 5,
    Delete = 6,
    Clear = 7,
    Quit = 8,
    Open = 9
}
