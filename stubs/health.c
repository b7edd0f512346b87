/* Stand-in for the native health module health.dll: DataIn hands the data back to the
   registered callback while the module runs (a loopback). */

typedef void (*DataCallbackProc)(const unsigned char *data, int length);

static int running;
static DataCallbackProc callback;

int Start(void)
{
    if (running)
        return 0;
    running = 1;
    return 1;
}

void Stop(void)
{
    running = 0;
}

void DataIn(const unsigned char *data, int length)
{
    if (running && callback)
        callback(data, length);
}

void RegisterDataCallback(DataCallbackProc dataCallback)
{
    callback = dataCallback;
}
