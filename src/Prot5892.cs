/// <summary>
/// Reduces a confirmation message to one of three Prot5892Result values and adds the remaining time
/// only in the all-confirmed case.
/// </summary>
public class Prot5892
{
    public static sProt5892 doProtocol5892(JSONObject json, int code)
    {
        var msg = new sProt5892();
        var confirmed = json.GetField("confirmed").n;
        // When confirmed is 0, a result of 0 means Rejected and any other value means Accepted
        // (for example, result 2 gives Accepted); _timeLeft is not assigned on this path.
        if (confirmed == 0) {
            var result = json.GetField("result").n;
            msg._result = result == 0 ? Prot5892Result.Rejected : Prot5892Result.Accepted;
        }
        else {
            msg._result = Prot5892Result.AllConfirmed;
            msg._timeLeft = json.GetField("time", JSONObject.Type.LONG).ln;
        }
        return msg;
    }

}
