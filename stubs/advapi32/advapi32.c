/* Stand-in for the Windows credential store: advapi32.dll's CredWriteW, CredReadW and CredFree.
   Built as libadvapi32.so, which Mono loads for the add-in's DllImport of advapi32.dll when it lies
   beside the assemblies. Each credential is kept by type and target name in a file of its own under
   ~/.vdialer-credentials. The CREDENTIAL layout is the add-in's
   (Taldalio.Office.Outlook.Addin.VDialer/src/Interop/Credential.cs). */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef uint16_t WCHAR;

typedef struct {
	uint32_t Flags, Type;
	WCHAR *TargetName, *Comment;
	uint32_t LastWrittenLow, LastWrittenHigh;
	uint32_t CredentialBlobSize;
	uint8_t *CredentialBlob;
	uint32_t Persist, AttributeCount;
	void *Attributes;
	WCHAR *TargetAlias, *UserName;
} CREDENTIALW;

static uint32_t wlen(const WCHAR *s)
{
	uint32_t n = 0;
	while (s && s[n])
		n++;
	return n;
}

/* The file of a credential: the target's UTF-16 units in hex, so that any name is a safe file name. */
static void path_of(const WCHAR *target, uint32_t type, char *path, size_t size)
{
	const char *home = getenv("HOME");
	size_t n = snprintf(path, size, "%s/.vdialer-credentials", home ? home : ".");
	mkdir(path, 0700);
	n += snprintf(path + n, size - n, "/%u-", type);
	for (uint32_t i = 0; i < wlen(target) && n + 5 < size; i++)
		n += snprintf(path + n, size - n, "%04x", target[i]);
}

int CredWriteW(const CREDENTIALW *credential, uint32_t flags)
{
	char path[4096];
	uint32_t user = wlen(credential->UserName) * sizeof(WCHAR);
	path_of(credential->TargetName, credential->Type, path, sizeof path);
	FILE *file = fopen(path, "wb");
	if (!file)
		return 0;
	chmod(path, 0600);
	int ok = fwrite(&user, 4, 1, file) == 1 && fwrite(credential->UserName, 1, user, file) == user
		&& fwrite(&credential->CredentialBlobSize, 4, 1, file) == 1
		&& fwrite(credential->CredentialBlob, 1, credential->CredentialBlobSize, file) == credential->CredentialBlobSize;
	return fclose(file) == 0 && ok;
}

/* One block holds the record and its strings, so that CredFree releases all of it. */
int CredReadW(const WCHAR *target, uint32_t type, uint32_t flags, CREDENTIALW **credential)
{
	char path[4096];
	uint32_t user, blob, name = (wlen(target) + 1) * sizeof(WCHAR);
	path_of(target, type, path, sizeof path);
	FILE *file = fopen(path, "rb");
	if (!file)
		return 0;
	CREDENTIALW *c = NULL;
	if (fread(&user, 4, 1, file) == 1 && fseek(file, user, SEEK_CUR) == 0 && fread(&blob, 4, 1, file) == 1
		&& (c = calloc(1, sizeof *c + name + user + sizeof(WCHAR) + blob)) != NULL) {
		c->Type = type;
		c->TargetName = (WCHAR *)(c + 1);
		memcpy(c->TargetName, target, name);
		c->UserName = (WCHAR *)((char *)c->TargetName + name);
		c->CredentialBlob = (uint8_t *)c->UserName + user + sizeof(WCHAR);
		c->CredentialBlobSize = blob;
		fseek(file, 4, SEEK_SET);
		if (fread(c->UserName, 1, user, file) != user || fseek(file, 4, SEEK_CUR) != 0
			|| fread(c->CredentialBlob, 1, blob, file) != blob) {
			free(c);
			c = NULL;
			errno = EIO;
		}
	}
	fclose(file);
	*credential = c;
	return c != NULL;
}

void CredFree(void *buffer)
{
	free(buffer);
}
