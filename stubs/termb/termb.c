/* Stand-in for the ID card reader's driver termb.DLL: not the real driver, and no device.
   The card on the reader is the file that TERMB_CARD names: its first line is the
   holder's name, its second the sex, in GB2312 bytes. No such file: no card. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char name[256], sex[256];

static FILE *open_card(void)
{
    const char *path = getenv("TERMB_CARD");
    return path ? fopen(path, "rb") : NULL;
}

static void read_line(FILE *card, char *field, int size)
{
    if (fgets(field, size, card))
        field[strcspn(field, "\r\n")] = '\0';
}

static int copy_field(const char *field, unsigned char *buf, int len)
{
    int n = strlen(field);
    if (n > len)
        n = len;
    memcpy(buf, field, n);
    return n;
}

int InitComm(int port)
{
    return 1;
}

int Authenticate(void)
{
    FILE *card = open_card();
    if (!card)
        return 0;
    fclose(card);
    return 1;
}

int Read_Content(int active)
{
    FILE *card = open_card();
    name[0] = sex[0] = '\0';
    if (!card)
        return 0;
    read_line(card, name, sizeof name);
    read_line(card, sex, sizeof sex);
    fclose(card);
    return 1;
}

int GetPeopleName(unsigned char *buf, int len)
{
    return copy_field(name, buf, len);
}

int GetPeopleSex(unsigned char *buf, int len)
{
    return copy_field(sex, buf, len);
}
