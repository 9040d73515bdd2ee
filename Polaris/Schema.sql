-- Schéma de la base de Polaris (PostgreSQL) : seulement les tables, colonnes,
-- vues et fonctions que le code utilise. Le démarrage l'exécute dans une base vide.

CREATE TABLE classification (
    no_classification bigint PRIMARY KEY,
    no_classificationlien bigint
);

-- unite : RepCommon.SystemeMetrique ; tailleenvente, tailleenachat : quantités de stock d'une
-- unité vendue, achetée ; no_grille_taille : ses tailles (libtaille)
CREATE TABLE modele (
    no_modele bigint PRIMARY KEY,
    no_marque bigint,
    no_classification bigint,
    libelle text,
    no_grille_taille bigint,
    unite integer NOT NULL DEFAULT 0,
    tailleenvente integer NOT NULL DEFAULT 1,
    tailleenachat integer NOT NULL DEFAULT 1
);

-- Critères d'un modèle ; dates de livraison : 0001-01-01 tant qu'il n'y en a pas
CREATE TABLE critmod (
    no_critmod bigint PRIMARY KEY,
    no_modele bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    libelle text,
    no_collection bigint,
    premiere_date_liv date NOT NULL DEFAULT '0001-01-01',
    derniere_date_liv date NOT NULL DEFAULT '0001-01-01'
);

CREATE TABLE collection (
    no_collection bigint PRIMARY KEY,
    date_debut date,
    analysedatedebut date,
    analysedatefin date
);

-- Commandes fournisseur ; solde : la commande est close (plus de reliquat attendu)
CREATE TABLE entcde (
    no_entcde bigint PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    solde boolean NOT NULL DEFAULT false,
    libelle text
);

-- qt_liv : la quantité déjà reçue, pa : le prix d'achat
CREATE TABLE ligcde (
    no_entcde bigint,
    no_critmod bigint,
    qt_cde numeric,
    no_ligcde bigserial PRIMARY KEY,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Bons de transfert entre magasins, comme les commandes
CREATE TABLE enttra (
    no_enttra bigint PRIMARY KEY,
    solde boolean NOT NULL DEFAULT false
);

CREATE TABLE ligtra (
    no_ligtra bigserial PRIMARY KEY,
    no_enttra bigint,
    no_critmod bigint,
    qt_tra numeric,
    qt_liv numeric NOT NULL DEFAULT 0,
    pa numeric
);

-- Mouvements (réceptions, livraisons...) ; maj = 2 : validé
CREATE TABLE entmvt (
    no_entmvt bigserial PRIMARY KEY,
    no_collection bigint,
    quarantaine integer NOT NULL DEFAULT 0,
    annulation boolean NOT NULL DEFAULT false,
    maj integer NOT NULL DEFAULT 0,
    flag_type integer,
    libelle text,
    no_magasin text,
    date_ent date
);

CREATE TABLE ligmvt (
    no_entmvt bigint,
    no_critmod bigint,
    qt_liv numeric,
    no_ligmvt bigserial PRIMARY KEY,
    pa numeric
);

-- Détail d'une ligne de mouvement par article
CREATE TABLE detmvt (
    no_detmvt bigserial PRIMARY KEY,
    no_ligmvt bigint,
    no_article bigint,
    qt_liv numeric,
    t_flag_type integer
);

-- Stock par article (critère, taille, magasin). Compteurs : std stock de début, cde commandes
-- fournisseur, qcip/qcim commandes internes +/-, qlv réceptions, qrc/qrd transferts +/-,
-- qtrarep/qtraem transit +/-, qvt ventes, qvs ventes au rabais, qsm stock d'alerte, qrev commandes
-- client. Prix : pa achat, pa_hc catalogue fournisseur, pva vente T.T.C., pvaht vente H.T. La fiche
-- stock lit pa, pamp et pva non nuls (pa différent de 0) pour chaque article d'un critère.
CREATE TABLE article (
    no_article bigint PRIMARY KEY,
    no_critmod bigint,
    no_magasin text,
    pamp numeric,
    stock integer,
    no_libtaille bigint,
    std integer NOT NULL DEFAULT 0,
    cde integer NOT NULL DEFAULT 0,
    qcip integer NOT NULL DEFAULT 0,
    qcim integer NOT NULL DEFAULT 0,
    qlv integer NOT NULL DEFAULT 0,
    qrc integer NOT NULL DEFAULT 0,
    qrd integer NOT NULL DEFAULT 0,
    qtrarep integer NOT NULL DEFAULT 0,
    qtraem integer NOT NULL DEFAULT 0,
    qvt integer NOT NULL DEFAULT 0,
    qvs integer NOT NULL DEFAULT 0,
    qsm integer NOT NULL DEFAULT 0,
    qrev integer NOT NULL DEFAULT 0,
    pa numeric NOT NULL DEFAULT 0,
    pa_hc numeric NOT NULL DEFAULT 0,
    pva numeric NOT NULL DEFAULT 0,
    pvaht numeric NOT NULL DEFAULT 0
);

CREATE TABLE mvtdet (
    no_article bigint,
    qt_mvt numeric,
    t_typeent integer,
    t_datevaleur date,
    no_mvtlig bigint
);

-- Ventes : entvte une journée de vente d'un magasin, ligvte un ticket, detvte ses lignes
-- (statutvte 2 : vendu au rabais)
CREATE TABLE entvte (
    no_entvte bigint PRIMARY KEY,
    no_magasin text,
    date_vte date
);

CREATE TABLE ligvte (
    no_ligvte bigint PRIMARY KEY,
    no_entvte bigint
);

CREATE TABLE detvte (
    no_article bigint,
    qt_vte numeric,
    pamp numeric,
    date_vte date,
    no_ligvte bigint,
    statutvte integer NOT NULL DEFAULT 0
);

-- Modèles en attente de création (le modèle est en JSON)
CREATE TABLE tmpmodele (
    no_tmpmodele bigserial PRIMARY KEY,
    modele text,
    dateinsert timestamp,
    datemodification timestamp,
    groupinsert text,
    no_critmod bigint
);

-- Factures : action demandée sur une facture
CREATE TABLE facture (
    no_facture bigint PRIMARY KEY,
    action integer
);

-- Réglages des utilisateurs (clé, valeur en texte)
CREATE TABLE paramutilisateur (
    code_utilisateur text,
    cle text,
    valeur text,
    PRIMARY KEY (code_utilisateur, cle)
);

-- Magasins ; no_monnaies : la monnaie du magasin (la fiche stock en lit le symbole),
-- mdefault : la monnaie dans laquelle ses prix d'articles sont enregistrés
CREATE TABLE magasin (
    no_magasin text PRIMARY KEY,
    libelle text,
    no_monnaies text,
    mdefault text
);

-- Droits des utilisateurs (constantes de IOLicence.CSTRights)
CREATE TABLE droitutilisateur (
    code_utilisateur text,
    droit text,
    PRIMARY KEY (code_utilisateur, droit)
);

-- Formats d'étiquettes
CREATE TABLE etiquette (
    no_etiquette text PRIMARY KEY,
    libelle text
);

-- Mouvements entre magasins : entête, magasin, ligne
CREATE TABLE mvtent (
    no_mvtent bigint PRIMARY KEY,
    libelle text
);

CREATE TABLE mvtmagasin (
    no_mvtmagasin bigint PRIMARY KEY,
    no_mvtent bigint,
    no_magasin text,
    datevaleur date,
    no_collection bigint
);

CREATE TABLE mvtlig (
    no_mvtlig bigint PRIMARY KEY,
    no_mvtmagasin bigint
);

-- Préparations d'impression : statut 0 imprimé, 1 à imprimer ; paramsxml : le
-- TravailImpressionPreparee en XML
CREATE TABLE prepaimpression (
    no_prepaimpression text PRIMARY KEY,
    statut integer NOT NULL DEFAULT 1,
    typeimpression integer NOT NULL DEFAULT 0,
    paramsxml text,
    libelle text,
    nbpages integer NOT NULL DEFAULT 0,
    nbetiquettes integer NOT NULL DEFAULT 0,
    no_magasin text,
    no_etiquette text,
    datepreparation timestamp,
    dateimpression timestamp,
    quarantaine integer NOT NULL DEFAULT 0
);

-- Trace des actions sur les préparations d'impression
CREATE TABLE logprepaimpression (
    no_logprepaimpression bigserial PRIMARY KEY,
    no_prepaimpression text,
    action integer,
    typeimpression integer,
    libelle text,
    nbpages integer,
    code_utilisateur text,
    base text,
    datelog timestamp
);

-- Fiche stock : tailles des grilles, monnaies (taux : valeur d'une unité de la monnaie de
-- référence), prix d'achat des articles en monnaie d'achat, réglages de confort de l'interface
CREATE TABLE libtaille (
    no_libtaille bigint PRIMARY KEY,
    no_grille_taille bigint,
    ordre integer,
    libelle text
);

CREATE TABLE monnaies (
    no_monnaies text PRIMARY KEY,
    symbole text NOT NULL,
    taux numeric NOT NULL DEFAULT 1
);

CREATE TABLE pamonnaies (
    no_article bigint,
    no_monnaies text,
    premier_pa numeric,
    pa_hc numeric,
    pamp numeric,
    PRIMARY KEY (no_article, no_monnaies)
);

CREATE TABLE confortutilisateur (
    no_confortutilisateur text PRIMARY KEY,
    valeur text
);

-- Un prix enregistré dans la monnaie source converti dans la monnaie cible ; inchangé si l'une manque
CREATE FUNCTION getprix(prix numeric, cible text, source text) RETURNS numeric AS $$
    SELECT CASE WHEN cible = source THEN prix
        ELSE prix * COALESCE((SELECT taux FROM monnaies WHERE no_monnaies = cible) / (SELECT taux FROM monnaies WHERE no_monnaies = source), 1) END
$$ LANGUAGE sql STABLE;
