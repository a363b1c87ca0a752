/* Stand-in for the phone's native wsplugin library: a reversible encoding of the account-id file.
   The text is XORed with a key stream made from the key and the device info, after a "WSP1" header. */
#include <string.h>

static const char MAGIC[4] = { 'W', 'S', 'P', '1' };

static unsigned char stream_byte(unsigned int *state)
{
	*state = *state * 1103515245u + 12345u;
	return (unsigned char)(*state >> 16);
}

static unsigned int seed(const char *deviceInfo, const char *key)
{
	unsigned int h = 2166136261u;	/* FNV-1a over the device info, then the key */
	const char *parts[2] = { deviceInfo, key };
	for (int p = 0; p < 2; p++)
		for (const char *c = parts[p]; c != NULL && *c; c++)
			h = (h ^ (unsigned char)*c) * 16777619u;
	return h;
}

/* Returns 1 and the encoded size in *size, or 0 if the buffer is too small. */
int Encode_Text(const char *text, const char *deviceInfo, const char *key, unsigned char *buf, int *size)
{
	int n = text == NULL ? 0 : (int)strlen(text);
	if (buf == NULL || size == NULL || *size < n + 4)
		return 0;
	unsigned int state = seed(deviceInfo, key);
	memcpy(buf, MAGIC, 4);
	for (int i = 0; i < n; i++)
		buf[4 + i] = (unsigned char)text[i] ^ stream_byte(&state);
	*size = n + 4;
	return 1;
}

/* Returns 1 and the text's size in *textSize, or 0 if the data is not ours or the buffer is too small. */
int Decode_Text(const unsigned char *buf, int n, const char *deviceInfo, const char *key, unsigned char *text, int *textSize)
{
	if (buf == NULL || text == NULL || textSize == NULL || n < 4 || memcmp(buf, MAGIC, 4) != 0 || *textSize < n - 4)
		return 0;
	unsigned int state = seed(deviceInfo, key);
	for (int i = 4; i < n; i++)
		text[i - 4] = buf[i] ^ stream_byte(&state);
	*textSize = n - 4;
	return 1;
}
