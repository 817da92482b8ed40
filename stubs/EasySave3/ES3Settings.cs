// Stand-in for Easy Save 3's ES3Settings: the file and where its keys live.
public class ES3Settings
{
    public string path;
    public ES3.Location location;

    public ES3Settings(string path, ES3.Location location)
    {
        this.path = path;
        this.location = location;
    }
}
