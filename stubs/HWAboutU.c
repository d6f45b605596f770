/* Stand-in for HWAboutU.DLL, the maker's About box library (src/Source/CTHWAboutLibrary.cs).
   Its skinned dialog cannot be had, so the About box is a plain message box owned by the program's
   window: the title, the version, the copyright and each credit. 64-bit Windows only; rebuild with
   x86_64-w64-mingw32-gcc -shared -o stubs/HWAboutU.DLL stubs/HWAboutU.c -luser32 */
#include <windows.h>
#include <stdlib.h>
#include <wchar.h>

typedef struct
{
    INT32 nSize;
    DWORD dwFlag;
    const wchar_t *szString_Credits;
    const char *szString_Logo;
    const wchar_t *szString_URL;
} HKWNDABOUTBOX_CREDITS_STRUCT;

typedef struct
{
    INT32 nSize;
    DWORD dwFlag;
    const wchar_t *szHookWndDLLPath;
    const wchar_t *szBFFDataFilePath;
    const wchar_t *szResourceCRLPath;
    const char *szAboutBoxSkin;
    HWND pParent;
    INT32 nLanguageID;
    const wchar_t *szRegProductKey;
    const wchar_t *szString_Version;
    const wchar_t *szString_OK;
    const wchar_t *szString_ClientCopyright;
    const wchar_t *szString_ClientTitle;
    const wchar_t *szString_LogoURL;
    INT32 nNoOfCredits;
    const HKWNDABOUTBOX_CREDITS_STRUCT *pCredits;
} HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT;

#define FUNC_HKWNDABOUTBOX_NEW 1
#define FUNC_HKWNDABOUTBOX_DELETE 2
#define FUNC_HKWNDABOUTBOX_SHOWABOUTBOX 3

/* Appends a line of text to the box's text, when there is any. */
static void AddLine(wchar_t **AText, const wchar_t *ALine)
{
    size_t Length = (*AText != NULL) ? wcslen(*AText) : 0;
    wchar_t *Text;
    if (ALine == NULL || ALine[0] == L'\0') return;
    Text = (wchar_t *)realloc(*AText, (Length + 2 + wcslen(ALine) + 1) * sizeof(wchar_t));
    if (Text == NULL) return;
    Text[Length] = L'\0';
    if (Length > 0) wcscat(Text, L"\r\n");
    wcscat(Text, ALine);
    *AText = Text;
}

static void ShowAboutBox(const HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT *AAbout)
{
    wchar_t *Text = NULL;
    INT32 i;
    AddLine(&Text, AAbout->szString_ClientTitle);
    AddLine(&Text, AAbout->szString_Version);
    AddLine(&Text, AAbout->szString_ClientCopyright);
    for (i = 0; i < AAbout->nNoOfCredits && AAbout->pCredits != NULL; i++)
        AddLine(&Text, AAbout->pCredits[i].szString_Credits);
    MessageBoxW(AAbout->pParent, Text != NULL ? Text : L"", AAbout->szString_ClientTitle, MB_OK | MB_ICONINFORMATION);
    free(Text);
}

__declspec(dllexport) void *WINAPI CallHookWndAboutBox(int Cmd, void *APtr, UINT32 Param1, UINT32 Param2,
                                                       HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT *structAbt)
{
    switch (Cmd)
    {
    case FUNC_HKWNDABOUTBOX_NEW:
        return calloc(1, sizeof(HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT));
    case FUNC_HKWNDABOUTBOX_SHOWABOUTBOX:
        if (APtr != NULL && structAbt != NULL) ShowAboutBox(structAbt);
        return NULL;
    case FUNC_HKWNDABOUTBOX_DELETE:
        free(APtr);
        return NULL;
    }
    return NULL;
}
