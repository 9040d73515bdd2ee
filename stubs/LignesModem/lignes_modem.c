/* Bouchon : tient lieu des lignes modem (DTR, RTS, DSR...) d'un vrai port série.
 * Une paire de pseudo-terminaux faite avec socat n'en a pas, et le SerialPort de
 * Mono les règle à l'ouverture (ioctl TIOCMGET/TIOCMSET...) : il refuse alors d'ouvrir
 * le port. Chargé par LD_PRELOAD, ce fichier laisse passer tout ioctl ; seuls ceux des
 * lignes modem qu'un pseudo-terminal refuse (ENOTTY, EINVAL) réussissent, lignes à 0. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long requete, ...)
{
    static int (*vrai_ioctl)(int, unsigned long, void *);
    va_list args;
    void *argument;
    int resultat;

    va_start(args, requete);
    argument = va_arg(args, void *);
    va_end(args);
    if (!vrai_ioctl)
        vrai_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    resultat = vrai_ioctl(fd, requete, argument);
    if (resultat == -1 && (errno == ENOTTY || errno == EINVAL)
        && (requete == TIOCMGET || requete == TIOCMSET || requete == TIOCMBIS || requete == TIOCMBIC)) {
        if (requete == TIOCMGET)
            *(int *)argument = 0;
        return 0;
    }
    return resultat;
}
